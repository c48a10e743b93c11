/*
 * Checks how the start-up language is chosen from the saved language, the installed language
 * packs, the first-run flag and two locales, and how the base locale folder is picked when the
 * system locale has none of its own.
 */
using CommonControls;
using Xunit;

namespace Jalnetro.Tests
{
    /// <summary>
    /// The start-up language, resolved as the application class does it before setting the culture.
    /// </summary>
    public class StartupLanguageTests
    {
        /// <summary>
        /// A locale counts as installed only if it is in the given array, compared exactly and
        /// case-sensitively by Array.IndexOf.
        /// </summary>
        private class LanguagePacks : ILanguagePackDetector
        {
            private readonly string[] installed;

            public LanguagePacks(params string[] installed)
            {
                this.installed = installed;
            }

            public bool IsLanguagePackInstalled(string locale)
            {
                return System.Array.IndexOf(installed, locale) >= 0;
            }
        }

        [Fact]
        public void LaterRunsKeepTheSavedLanguage()
        {
            // Not a first run, so the saved fr-FR wins even though no pack is installed.
            Assert.Equal("fr-FR", StartupLanguageResolver.ResolveStartupLanguage("fr-FR", new LanguagePacks(), false, "en-GB", "de-DE"));
        }

        [Fact]
        public void FirstRunTakesTheSystemLanguageWhoseLanguagePackIsInstalled()
        {
            // With the sv-SE pack present the system language is taken; with no packs the fourth
            // argument, en-GB, is used instead.
            Assert.Equal("sv-SE", StartupLanguageResolver.ResolveStartupLanguage("en-GB", new LanguagePacks("sv-SE"), true, "en-GB", "sv-SE"));
            Assert.Equal("en-GB", StartupLanguageResolver.ResolveStartupLanguage("en-GB", new LanguagePacks(), true, "en-GB", "sv-SE"));
        }

        [Fact]
        public void FirstRunTakesTheInstalledLocaleFolderOfTheSystemLanguage()
        {
            // en-AU has no folder of its own among en-GB and en-US, and en-GB comes back as the
            // base; with no packs the first run then takes that base rather than the saved en-US.
            var baseRegion = LocaleFolderResolver.ResolveBaseLocale(new[] { "en-GB", "en-US" }, null, "en-AU");

            Assert.Equal("en-GB", baseRegion);
            Assert.Equal("en-GB", StartupLanguageResolver.ResolveStartupLanguage("en-US", new LanguagePacks(), true, baseRegion, "en-AU"));
        }
    }
}
