using System;
using System.Globalization;

namespace Jalnetro.ReadAndWrite.Helpers
{
    public static class DateTimeEx
    {
        private static readonly string[] UniversalFormats = { "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ssK", "o" };

        /// <summary>
        /// Reads a date saved in a culture-independent form such as "2024-05-31" or
        /// "2024-05-31T09:00:00", or else in the current culture's form; null when it is neither.
        /// </summary>
        public static DateTime? ParseAsUniversalDateFormat(string text)
        {
            DateTime date;
            if (DateTime.TryParseExact(text, UniversalFormats, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date)
                || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
            {
                return date;
            }
            return null;
        }
    }
}
