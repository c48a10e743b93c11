namespace CommonControls
{
    /// <summary>
    /// Whether a locale may be chosen as the interface language.
    /// </summary>
    public static class LanguageAvailability
    {
        /// <summary>
        /// Every locale is available except a language-pack locale whose pack is not installed.
        /// </summary>
        public static bool IsAvailable(string locale, ILanguagePackDetector languagePackDetector)
        {
            return !LanguagePackLocales.IsGatedLocale(locale) || languagePackDetector.IsLanguagePackInstalled(locale);
        }
    }
}
