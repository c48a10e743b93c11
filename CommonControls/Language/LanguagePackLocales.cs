using System;
using System.Linq;

namespace CommonControls
{
    /// <summary>
    /// The locales that come in separate language packs: they are offered only where their pack
    /// is installed.
    /// </summary>
    public static class LanguagePackLocales
    {
        private static readonly string[] Locales = { "da-DK", "nb-NO", "nn-NO", "sv-SE" };

        public static bool IsGatedLocale(string locale)
        {
            return Locales.Contains(locale, StringComparer.OrdinalIgnoreCase);
        }
    }
}
