using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonControls
{
    /// <summary>
    /// Picks the installed locale folder that suits this computer.
    /// </summary>
    public static class LocaleFolderResolver
    {
        /// <summary>
        /// The configured default locale if it is installed; else the system UI culture if it is
        /// installed; else the first installed locale of the same language (en-AU finds en-GB);
        /// else null.
        /// </summary>
        public static string ResolveBaseLocale(IEnumerable<string> installedLanguages, string configuredDefaultLocale, string systemUiCulture)
        {
            var installed = installedLanguages.ToList();
            foreach (string locale in new[] { configuredDefaultLocale, systemUiCulture })
            {
                string match = installed.FirstOrDefault(l => !string.IsNullOrEmpty(locale) && string.Equals(l, locale, StringComparison.OrdinalIgnoreCase));
                if (match != null)
                {
                    return match;
                }
            }
            string language = LanguageOf(systemUiCulture);
            return string.IsNullOrEmpty(language) ? null : installed.FirstOrDefault(l => string.Equals(LanguageOf(l), language, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The language part of a culture name: "en" for "en-GB".
        /// </summary>
        private static string LanguageOf(string culture)
        {
            return culture?.Split('-')[0];
        }
    }
}
