/*
 * Exercises the settings page view models against the shared ApplicationSettings.Instance
 * singleton, so each test writes the settings it needs and, where it changes the language, sets it
 * back to en-GB at the end. Feature rules are reached by reflection on a view model built without
 * its constructor, while the other pages are built normally, some with a resource stub. Parallel
 * test runs are turned off for the whole assembly because these tests also share the current
 * user's registry Run key and the process-wide configuration.
 */
using System;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using CommonControls;
using Jalnetro.AppBar.Wpf.Settings.ViewModels;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jalnetro.Tests
{
    /// <summary>
    /// The rules of the settings pages, through their view models. A view model whose constructor
    /// looks up WPF resources is made without it, and its rule is called directly.
    /// </summary>
    public class SettingsPagesTests
    {
        /// <summary>
        /// Resource stub that returns every key unchanged, so a view model can be built without
        /// loaded string tables; it never changes culture and never raises its event.
        /// </summary>
        private class NoResources : IResources
        {
            public event EventHandler CultureChanged;

            public string GetLocalizedValue(string key)
            {
                return key;
            }

            public void SetCulture(System.Globalization.CultureInfo culture)
            {
            }
        }

        private static bool IsFeatureAllowed(string feature, AppBarSettings toolbarSettings)
        {
            // The constructor is skipped, so every field keeps its default except the settings
            // field set next, and the rule sees only those settings.
            var viewModel = FormatterServices.GetUninitializedObject(typeof(FeaturesSettingsViewModel));
            // GetField and GetMethod return null for a name that no longer exists, and the chained
            // call then throws NullReferenceException instead of failing to compile.
            typeof(FeaturesSettingsViewModel).GetField("_IToolbarSettings", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(viewModel, toolbarSettings);
            return (bool)typeof(FeaturesSettingsViewModel).GetMethod("IsFeatureAllowed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(viewModel, new object[] { feature });
        }

        [Fact]
        public void TheFeatureListFollowsMarketLicenceAndLanguage()
        {
            // This is the shared singleton, so the language and market set here stay for later
            // tests unless reset, as the last line does for the language.
            var appBar = ApplicationSettings.Instance.AppBar;
            appBar.Language = "en-GB";
            appBar.Market = AppBarSettings.Marketplace.International;

            Assert.True(IsFeatureAllowed("play", appBar));
            Assert.True(IsFeatureAllowed("imagedictionary", appBar));
            // Without a licence neither the UK-only research folder nor homophones are offered.
            Assert.False(IsFeatureAllowed("researchfolder", appBar));
            Assert.False(IsFeatureAllowed("homophones", appBar));
            Assert.False(IsFeatureAllowed("readtheweb", appBar));

            // The UK market moves two features in opposite directions: the image dictionary is
            // withdrawn and reading the web becomes available.
            appBar.Market = AppBarSettings.Marketplace.UK;
            Assert.False(IsFeatureAllowed("imagedictionary", appBar));
            Assert.True(IsFeatureAllowed("readtheweb", appBar));

            appBar.Market = AppBarSettings.Marketplace.International;
            // Swedish removes the dictionary but keeps prediction, so the language alone also
            // gates the list.
            appBar.Language = "sv-SE";
            Assert.False(IsFeatureAllowed("dictionary", appBar));
            Assert.True(IsFeatureAllowed("prediction", appBar));
            appBar.Language = "en-GB";
        }

        [Fact]
        public void TheHotkeyListLeavesOutWhatTheLanguageDoesNotOffer()
        {
            // Play comes before Dictionary, and the expected arrays below compare in that order.
            var hotkeys = new[]
            {
                new HotKeyItem { sFunction = "Play", sHotKey = "F7" },
                new HotKeyItem { sFunction = "Dictionary", sHotKey = "F9" }
            };
            ApplicationSettings.Instance.AppBar.HotKeyItems = hotkeys;
            ApplicationSettings.Instance.AppBar.Language = "en-GB";
            Assert.Equal(new[] { "F7", "F9" }, new HotKeySettingsViewModel(ApplicationSettings.Instance).hotkeyComboItem.Select(h => h.KeyCombination));

            // A new view model is built after the language change so its list reflects Swedish,
            // where the Dictionary row on F9 is dropped.
            ApplicationSettings.Instance.AppBar.Language = "sv-SE";
            Assert.Equal(new[] { "F7" }, new HotKeySettingsViewModel(ApplicationSettings.Instance).hotkeyComboItem.Select(h => h.KeyCombination));
            ApplicationSettings.Instance.AppBar.Language = "en-GB";
        }

        [Fact]
        public void TranslationLanguagesAreReadFromTheAdminFolder()
        {
            var adminFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(adminFolder);
            const string languages = "<?xml version=\"1.0\"?><AdminTranslationLanguages><TranslationLanguages>"
                + "<AdminTranslationLanguage><ShortCode>en</ShortCode><Description>English</Description></AdminTranslationLanguage>"
                + "<AdminTranslationLanguage><ShortCode>fr</ShortCode><Description>French</Description></AdminTranslationLanguage>"
                + "</TranslationLanguages></AdminTranslationLanguages>";
            // The page joins the admin folder and file name with a backslash, as on Windows.
            File.WriteAllText(adminFolder + "\\ToTranslationLanguages.xml", languages);
            // The From file is the To list minus its English entry, so To reads back English and
            // French while From gives only fr.
            File.WriteAllText(adminFolder + "\\FromTranslationLanguages.xml", languages.Replace("<AdminTranslationLanguage><ShortCode>en</ShortCode><Description>English</Description></AdminTranslationLanguage>", string.Empty));
            ApplicationSettings.Instance.CurrentPath.AdminPath = adminFolder;
            // Set before construction, so the view model matches "fr" against the list it loads
            // and selects the French entry.
            ApplicationSettings.Instance.Translation.ToLanguage = "fr";

            var viewModel = new TranslationSettingsViewModel(ApplicationSettings.Instance.Translation);

            Assert.Equal(new[] { "English", "French" }, viewModel.AllToLanguages.Select(l => l.Description));
            Assert.Equal(new[] { "fr" }, viewModel.AllFromLanguages.Select(l => l.ShortCode));
            Assert.Equal("French", viewModel.ToLanguage.Description);
        }

        [Fact]
        public void TheWorkplaceThemeIsTakenOutsideHighContrast()
        {
            // A fresh AppBarSettings rather than the singleton, so the theme write can be checked
            // on this object alone.
            var toolbarSettings = new AppBarSettings();
            var viewModel = new ToolbarSettingsViewModel(toolbarSettings, new NoResources());

            // Mono reports no high contrast, so the theme is taken; in high contrast it is dropped.
            Assert.False(System.Windows.Forms.SystemInformation.HighContrast);
            viewModel.ToolbarTheme = "#FFFFFF";
            Assert.Equal("#FFFFFF", toolbarSettings.WorkplaceTheme);
        }

        [Fact]
        public void LaunchOnStartupIsBlockedByTheConfiguration()
        {
            const string runKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
            // The Run value is planted first so the test can show that building the view model
            // removes it.
            using (var key = Registry.CurrentUser.CreateSubKey(runKey))
            {
                key.SetValue("Read&Write", "ReadAndWriteWpf.exe");
            }
            // RunOnStartUp is true only on this object, yet the assertion below is on the
            // singleton, which the view model clears.
            var toolbarSettings = new AppBarSettings { RunOnStartUp = true };
            var viewModel = new ToolbarSettingsViewModel(toolbarSettings, new NoResources());

            // Confirms the block is switched on in the test configuration, so the failures below
            // cannot come from a missing setting.
            Assert.Equal("1", ConfigurationManager.AppSettings["BlockLaunchOnStartup"]);
            Assert.False(viewModel.ShowLaunchOnStartup);
            Assert.False(ApplicationSettings.Instance.AppBar.RunOnStartUp);
            // OpenSubKey returns null for a missing key; here the key exists because CreateSubKey
            // made it above.
            using (var key = Registry.CurrentUser.OpenSubKey(runKey))
            {
                Assert.Null(key.GetValue("Read&Write"));
            }
        }
    }
}
