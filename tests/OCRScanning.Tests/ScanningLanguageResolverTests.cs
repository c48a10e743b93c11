/*
 * Checks where scanning languages come from: a Nordic app locale gives its own language plus
 * English, otherwise the first line of the admin INI file is read, and English is used when
 * neither applies; the out parameter names the source that was used.
 */
using System.IO;
using OCRScanning;
using Xunit;

namespace OCRScanning.Tests
{
    public class ScanningLanguageResolverTests
    {
        [Fact]
        public void NordicLanguageGivesItselfAndEnglishBeforeTheIniFile()
        {
            // The admin path "admin" does not exist, yet the Nordic locale answers without needing
            // it.
            var languages = ScanningLanguageResolver.GetLanguages("admin", "nb-NO", out ScanningLanguageSource source);

            Assert.Equal(new[] { "NorwegianBokmal", "English" }, languages);
            Assert.Equal(ScanningLanguageSource.AppLocale, source);
        }

        [Fact]
        public void OtherLanguagesReadTheFirstLineOfTheIniFile()
        {
            string adminPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(adminPath);
            // The resolver joins the folder and file name with a backslash.
            File.WriteAllText(adminPath + "\\ScanningLanguages.ini", "Languages=German, French;Italian\nSpanish");

            var languages = ScanningLanguageResolver.GetLanguages(adminPath, "en-GB", out ScanningLanguageSource source);

            // Commas and semicolons both separate names, spaces are trimmed, and Spanish on the
            // second line is ignored.
            Assert.Equal(new[] { "German", "French", "Italian" }, languages);
            Assert.Equal(ScanningLanguageSource.AdminIniFile, source);

            // A key with an empty value leaves the default.
            File.WriteAllText(adminPath + "\\ScanningLanguages.ini", "Languages=\nSpanish");
            Assert.Equal(new[] { "English" }, ScanningLanguageResolver.GetLanguages(adminPath, "en-GB", out _));
        }

        [Fact]
        public void WithoutIniFileOrNordicLanguageEnglishIsUsed()
        {
            // A null admin path is accepted and falls back to English.
            Assert.Equal(new[] { "English" }, ScanningLanguageResolver.GetLanguages(null, "fr-FR", out _));
        }
    }
}
