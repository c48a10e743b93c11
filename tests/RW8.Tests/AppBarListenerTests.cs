/*
 * Starts the toolbar's application class with a mocked window and toolbar and checks the
 * listener's file, registry and settings jobs. Each test gets its own user and admin folders under
 * a fresh temporary root; only the admin folder exists at first, so tests needing the user folder
 * create it. Private listener methods are reached by name through reflection, and the shared
 * ApplicationSettings.Instance and other singletons are read after the listener has run. Dispose
 * removes the root with everything under it, including files whose names were joined with a
 * backslash.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Jalnetro.AppBar.Wpf.Settings.ViewModels;
using Microsoft.Win32;
using Moq;
using RW8;
using THControls;
using WordCloud;
using Xunit;

namespace RW8.Tests
{
    /// <summary>
    /// The application class as the toolbar starts it, with a stand-in window and toolbar.
    /// </summary>
    internal class TestApplication : ApplicationClass
    {
        /// <summary>
        /// The two fixed flags are passed as they stand; absent mocks are filled in so the base
        /// constructor always gets a window and a toolbar.
        /// </summary>
        public TestApplication(string userPath, string adminPath, IMyAppBar appBar = null)
            : base(userPath, adminPath, false, true, appBar ?? new Mock<IMyAppBar>().Object, new Mock<IToolBarControl>().Object)
        {
        }

        /// <summary>
        /// The base class has already set this listener by the time its constructor returns, which
        /// CreateListener relies on.
        /// </summary>
        public AppBarListener Listener => _appBarListener;

        /// <summary>
        /// Initialise is separate from construction, so only tests that need a started application
        /// call this.
        /// </summary>
        public void Start() => Initialise();
    }

    /// <summary>
    /// The controller's jobs whose logic needs no WPF: settings export, import, delete, backup and
    /// restore, prediction language folders, word cloud prohibited words, hotkey gating, the
    /// activity log, run at sign-in, the Word check and the interaction gate. Settings paths are
    /// joined with "\" as on Windows, which here makes names in the parent folder.
    /// </summary>
    public class AppBarListenerTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "rw8tests-" + Guid.NewGuid().ToString("N"));
        private readonly string _user;
        private readonly string _admin;

        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own root.
        /// </summary>
        public AppBarListenerTests()
        {
            _user = Path.Combine(_root, "user");
            _admin = Path.Combine(_root, "admin");
            Directory.CreateDirectory(_admin);
        }

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        private static object Call(object target, string method, params object[] args)
        {
            // GetMethod throws AmbiguousMatchException on overloaded names, which is why
            // DoFactFind is looked up by parameter types below; exceptions from the called method
            // arrive wrapped in TargetInvocationException.
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        private AppBarListener CreateListener()
        {
            return new TestApplication(_user, _admin).Listener;
        }

        [Fact]
        public void TakeSettingsHomeCopiesTheUserFilesButTheMindMapStore()
        {
            AppBarListener listener = CreateListener();
            string source = Path.Combine(_root, "source");
            string export = Path.Combine(_root, "export");
            Directory.CreateDirectory(source);
            Directory.CreateDirectory(export);
            File.WriteAllText(Path.Combine(source, "custom.dic"), "word");
            File.WriteAllText(Path.Combine(source, "MainDataStore.xml"), "<store/>");

            // With the true flag the user files are copied to the export folder, but the mind-map
            // store is left out.
            Call(listener, "CopySettings", source, export, true);

            Assert.Equal("word", File.ReadAllText(export + "\\custom.dic"));
            Assert.False(File.Exists(export + "\\MainDataStore.xml"));
        }

        [Fact]
        public void ImportAcceptsOnlyAFolderHoldingTheSettingsFiles()
        {
            AppBarListener listener = CreateListener();
            string folder = Path.Combine(_root, "saved");
            string perUser = Path.Combine(folder, "PerUserData");
            Directory.CreateDirectory(perUser);
            string[] files = { "auto.dic", "cache.dic", "custom2.dic", "custom.dic", "map.dic", "phon.dat", Storage.RWCurrentSettingsFileName, "spellLog.txt", "user.prd" };
            foreach (string file in files)
            {
                File.WriteAllText(Path.Combine(perUser, file), "");
            }

            // These nine files alone fail validation, one extra file passes, and a second
            // subfolder beside PerUserData fails again.
            Assert.False((bool)Call(listener, "ValidateFolder", folder));
            File.WriteAllText(Path.Combine(perUser, "extra.txt"), "");
            Assert.True((bool)Call(listener, "ValidateFolder", folder));
            Directory.CreateDirectory(Path.Combine(folder, "Other"));
            Assert.False((bool)Call(listener, "ValidateFolder", folder));
        }

        [Fact]
        public void DeleteSettingsRemovesTheSettingsAndLockFiles()
        {
            AppBarListener listener = CreateListener();
            // Gives the listener the folders it deletes from.
            listener.PassThoughCommandLineArgs(_user, _admin);
            File.WriteAllText(_user + "\\" + Storage.RWCurrentSettingsFileName, "");
            File.WriteAllText(_user + "\\LockedChecker.dat", "");

            Assert.True(listener.DeleteSettingsFile());
            Assert.False(File.Exists(_user + "\\" + Storage.RWCurrentSettingsFileName));
            Assert.False(File.Exists(_user + "\\LockedChecker.dat"));
        }

        [Fact]
        public void SettingsIniIsBackedUpAtStartAndRestored()
        {
            // The backup and restore names differ only in case, which on a case-sensitive file
            // system are two files, so the backup being checked is kept apart from the file being
            // restored.
            string backup = Path.GetTempPath() + "\\settings.ini";
            string restore = Path.GetTempPath() + "\\Settings.ini";
            // Deleted first so that its presence after construction proves the listener wrote it.
            File.Delete(backup);
            Directory.CreateDirectory(_user);
            File.WriteAllText(_user + "\\Settings.ini", "[General]\n");

            AppBarListener listener = CreateListener();
            Assert.True(File.Exists(backup));
            File.Delete(backup);

            File.WriteAllText(restore, "[General]\nApplicationTitle=Restored\n");
            // Copies Settings.ini from the temporary folder over the user's settings.ini.
            Call(listener, "CopySettingsINIfromPC");
            File.Delete(restore);
            Assert.Contains("Restored", File.ReadAllText(_user + "\\settings.ini"));
        }

        [Fact]
        public void PredictionUsesTheNewestLanguageVersionFolder()
        {
            AppBarListener listener = CreateListener();
            string current = Environment.CurrentDirectory;
            // On other systems the Windows program path is relative, so the version folders are
            // made under the temporary root, which becomes the current directory for the lookup
            // and is restored afterwards.
            Environment.CurrentDirectory = _root;
            try
            {
                string language = Path.Combine(@"C:\Program Files (x86)\Jalnetro\Languages\Prediction", "da-DK");
                Directory.CreateDirectory(Path.Combine(language, "1.1.0.9"));
                Directory.CreateDirectory(Path.Combine(language, "1.1.0.10"));

                Assert.Equal(Path.Combine(language, "1.1.0.10"), (string)Call(listener, "GeneratePathToLangFilesPrediction", "da-DK"));
                // A language with no folder gives an empty string rather than an exception.
                Assert.Equal("", (string)Call(listener, "GeneratePathToLangFilesPrediction", "sv-SE"));
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
        }

        [Fact]
        public void WordCloudProhibitedWordsComeFromTheAdminFolder()
        {
            AppBarListener listener = CreateListener();
            WordCloudFilteredWords words = new WordCloudFilteredWords();
            words.FilteredWord.Add("forbidden");
            // The file is written with the same serializer type the listener reads it with.
            using (StreamWriter writer = new StreamWriter(_admin + "\\WCProhibit.xml"))
            {
                new XmlSerializer(typeof(WordCloudFilteredWords)).Serialize(writer, words);
            }

            listener.LoadWCProhibitedWords();

            // The loaded list ends up in the singleton.
            Assert.Equal(new[] { "forbidden" }, WordCloudFilteredWords.Instance.FilteredWord);
        }

        [Fact]
        public void HotkeysNeedALicensedFeatureExceptKeyboardAccess()
        {
            AppBarListener listener = CreateListener();

            // Keyboard access needs no feature, while Prediction is refused because no feature is
            // licensed here.
            Assert.True((bool)Call(listener, "CanHkBeUsed", "Keyboard Access to Read&Write", ""));
            Assert.False((bool)Call(listener, "CanHkBeUsed", "Prediction", ""));
        }

        [Fact]
        public void ANewUsersHotkeysAreNamedAndNeedExistingFeatures()
        {
            CreateListener();
            HotKeyItem[] hotkeys = ApplicationSettings.Instance.AppBar.HotKeyItems;
            Assert.Contains(hotkeys, h => h.sFunction == "Keyboard Access to Read&Write");
            // A new user starts with every hotkey unassigned.
            Assert.All(hotkeys, h => Assert.Equal("", h.sHotKey));
            // The application loads its strings at start, before any settings page.
            Assert.Equal("Sign in", CommonControls.Resources.Instance.GetLocalizedValue("SignIn"));
            Assert.All(new HotKeySettingsViewModel(ApplicationSettings.Instance).hotkeyComboItem, row => Assert.False(string.IsNullOrEmpty(row.HotKey)));

            // Every hotkey's required feature must be a real feature name, or that hotkey could
            // never be enabled.
            var map = (Dictionary<string, string>)typeof(AppBarListener).GetField("HotKeyFeatureMap", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var features = ApplicationSettings.Instance.AppBar.FeatureItems.Select(f => f.sName).ToList();
            Assert.All(map.Values, feature => Assert.Contains(feature, features));
        }

        [Fact]
        public void AHotkeySetOnThePageIsSavedAndReadBack()
        {
            AppBarListener listener = CreateListener();
            var rows = new HotKeySettingsViewModel(ApplicationSettings.Instance).hotkeyComboItem;
            // Row 2 gets a full combination; row 3 gets modifiers only.
            rows[2].KeyCombination = "Ctrl+Shift+P";
            rows[3].KeyCombination = "Ctrl+Shift";
            listener.StorageProperty.SaveSettings();

            // Building a new Storage reloads the saved settings into the singleton, so the values
            // read next come from the file.
            new Storage(_user, _admin);
            HotKeyItem set = ApplicationSettings.Instance.AppBar.HotKeyItems[2];
            // The saved combination is split into the key P with Ctrl and Shift set and Alt clear.
            Assert.Equal(new object[] { "Ctrl+Shift+P", "P", true, true, false }, new object[] { set.sHotKey, set.sKeyName, set.blnCtrl, set.blnShift, set.blnAlt });
            // A combination without a key is not taken.
            Assert.Equal("", ApplicationSettings.Instance.AppBar.HotKeyItems[3].sHotKey);
        }

        [Fact]
        public void LockingTheScreenWithoutCheckItIsHandled()
        {
            AppBarListener listener = CreateListener();

            // Passes if no exception is thrown; the sender is null.
            Call(listener, "SystemEvents_SessionSwitch", null, new SessionSwitchEventArgs(SessionSwitchReason.SessionLock));
        }

        [Fact]
        public void FactFindTemplatesGetTheSelectionAsText()
        {
            AppBarListener listener = CreateListener();
            // A random template name keeps the temporary page apart from other runs.
            AdminFactFinderSite site = new AdminFactFinderSite { MenuText = "Template site", TemplateName = "rw8-" + Guid.NewGuid().ToString("N") + ".html" };
            AdminFactFinderSettings.Instance = new AdminFactFinderSettings();
            AdminFactFinderSettings.Instance.AdminFactFinderHeadings.Add(new AdminFactFinderHeading { AdminFactFinderSites = { site } });
            File.WriteAllText(_admin + "\\" + site.TemplateName, "<p>jalnetro</p>");
            File.WriteAllText(_user + "\\" + site.TemplateName, "<b>jalnetro</b>");
            string page = Path.GetTempPath() + "\\" + site.TemplateName;
            MethodInfo doFactFind = typeof(AppBarListener).GetMethod("DoFactFind", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(string), typeof(string) }, null);
            try
            {
                // The page is written before it is opened; here no program opens it.
                Record.Exception(() => doFactFind.Invoke(listener, new object[] { site.MenuText, "salt & pepper <ground>" }));
                // The placeholder in the admin template is replaced by the selection,
                // HTML-escaped.
                Assert.Equal("<p>salt &amp; pepper &lt;ground&gt;</p>", File.ReadAllText(page));
                Record.Exception(() => Call(listener, "ExecuteFactFind", site, site.MenuText, "5 < 6"));
                // ExecuteFactFind, given the site, uses the user folder's template, hence the bold
                // wrapper.
                Assert.Equal("<b>5 &lt; 6</b>", File.ReadAllText(page));
            }
            finally
            {
                File.Delete(page);
            }
        }

        [Fact]
        public void StartingAndShowingWritesNoNegativeWidth()
        {
            // A WPF window reads int.MinValue as its width until it is given one.
            var appBar = new Mock<IMyAppBar>();
            // SetupProperty tracks later writes, so VerifySet and the final read see every width
            // set.
            appBar.SetupProperty(a => a.Width, int.MinValue);
            TestApplication application = new TestApplication(_user, _admin, appBar.Object);

            application.Start();
            application.ShowAppBar();

            // No write below zero happened at any point, and the width ends equal to the saved
            // setting.
            appBar.VerifySet(a => a.Width = It.Is<int>(w => w < 0), Times.Never());
            Assert.Equal(ApplicationSettings.Instance.AppBar.Width, appBar.Object.Width);
        }

        [Fact]
        public void ActivityLogGetsOneQuotedLineForTheSession()
        {
            AppBarListener listener = CreateListener();

            Call(listener, "WriteActivityLog", false);

            string line = File.ReadAllText(_user + "\\actLog.txt");
            // One line: quoted date and time, quoted duration, two zero counts, an empty field,
            // the remaining fields, then CRLF.
            Assert.Matches("^\"\\d\\d \\w+ \\d{4} \\d\\d:\\d\\d:\\d\\d\",\"\\d\\d:\\d\\d:\\d\\d\",\"0\",\"0\",\"\",.*\r\n$", line);
        }

        [Fact]
        public void RunAtSignInWritesAndRemovesTheRunValue()
        {
            AppBarListener listener = CreateListener();
            const string runPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";
            // The Run key is created first so OpenSubKey below cannot return null.
            Registry.CurrentUser.CreateSubKey(runPath).Close();

            ApplicationSettings.Instance.AppBar.RunOnStartUp = true;
            Call(listener, "LaunchOnStartUp");
            Assert.Equal(System.Windows.Forms.Application.ExecutablePath, Registry.CurrentUser.OpenSubKey(runPath).GetValue("Read&Write"));

            ApplicationSettings.Instance.AppBar.RunOnStartUp = false;
            Call(listener, "LaunchOnStartUp");
            // Turning the setting off deletes the value again.
            Assert.Null(Registry.CurrentUser.OpenSubKey(runPath).GetValue("Read&Write"));
        }

        [Fact]
        public void WordCountsAsInstalledWhenItsClassIsRegistered()
        {
            AppBarListener listener = CreateListener();
            // Only the presence of the class key is checked; it is removed in finally so no other
            // test sees it.
            Registry.ClassesRoot.CreateSubKey("Word.Application").Close();
            try
            {
                Assert.True(listener.WordInstalled());
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKey("Word.Application");
            }
        }

        [Fact]
        public void NoInteractionWithoutAnActivatedLicence()
        {
            TestApplication application = new TestApplication(_user, _admin);
            application.Start();

            Assert.False(application.Listener.UserInteractionAllowed());
        }

        [Fact]
        public void HomophonesLoadTheDataSetOfTheLicenceLocale()
        {
            // The Locale folder sits beside the test binaries, where the listener looks for locale
            // folders.
            string localeFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Locale");
            try
            {
                foreach (var expected in new[] { Tuple.Create("Australia", RW8.Homophones.Homophones.LocalType.Au), Tuple.Create("UK", RW8.Homophones.Homophones.LocalType.Gbr) })
                {
                    Directory.CreateDirectory(Path.Combine(localeFolder, expected.Item1));
                    // Each round leaves exactly one locale folder, because it is deleted
                    // afterwards: Australia gives Au and UK gives Gbr.
                    CreateListener().InitialiseHomophones();
                    Assert.Equal(expected.Item2, RW8.Homophones.Homophones.Instance.LocationType);
                    Directory.Delete(localeFolder, true);
                }
            }
            finally
            {
                if (Directory.Exists(localeFolder))
                {
                    Directory.Delete(localeFolder, true);
                }
            }
        }
    }
}
