namespace CommonControls
{
    /// <summary>
    /// Chooses the interface language the application starts in.
    /// </summary>
    public static class StartupLanguageResolver
    {
        private const string DefaultLanguage = "en-GB";

        /// <summary>
        /// On the first run: the system UI culture when its language pack is installed, else the
        /// installed locale that suits the computer (baseRegion), else the saved language. On later
        /// runs: the saved language, else baseRegion. A locale is taken only when it is available
        /// (a language-pack locale needs its pack); if none is, the default language.
        /// </summary>
        public static string ResolveStartupLanguage(string savedLanguage, ILanguagePackDetector languagePackDetector, bool firstRun, string baseRegion, string systemUiCulture)
        {
            string[] candidates = firstRun
                ? new[] { LanguagePackLocales.IsGatedLocale(systemUiCulture) ? systemUiCulture : null, baseRegion, savedLanguage }
                : new[] { savedLanguage, baseRegion };

            foreach (string candidate in candidates)
            {
                if (!string.IsNullOrEmpty(candidate) && LanguageAvailability.IsAvailable(candidate, languagePackDetector))
                {
                    return candidate;
                }
            }
            return DefaultLanguage;
        }
    }
}
