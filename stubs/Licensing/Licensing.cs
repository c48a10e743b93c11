// Stand-in for the product's licensing, activation and sign-in library (Jalnetro.ReadAndWrite.Licensing).
// It always refuses: no licence is found, nobody is signed in, no feature is activated, and no key
// or activation file is ever written.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Jalnetro.ReadAndWrite.Licensing
{
    public enum MarketPlace { None, Education, IxroVia, JalnetroCom, UK, US, Microsoft, LockedBrowserMode, RainbowResource_OnPrem }

    public enum Culture { None, English, SpanishSpain, en_UK, cy_GB, Nordic, Swedish_Finland }

    public enum SingleLicenceType { None, Jalnetro_Individual_User, Free }

    public enum LicenceType { None, Basic, Sugar }

    public enum FEATURE { READ_THE_WEB, COLLECT_HIGHLIGHTS, SPELLING }

    public enum DEFAULT_FEATURES
    {
        SPELLINGS, PREDICTION, DICTIONARY, PICTURE_DICTIONARY, WORDLIST, SHOW_HOMOPHONES_DIALOG, GET_SUGGESTIONS,
        HIDE_HOMOPHONES, VERB_CONJUGATOR, CALCULATOR, REWIND, PLAY, PAUSE, FORWARD, STOP, SCREENSHOT_READER,
        AUDIO_MAKER, DAISY_READER, PRONUNCIATION_TUTOR, SCANNER, FACTFINDER, FOLDER_FACT, FACT_MAPPER,
        SCREEN_MASKING, SPEECH_INPUT, TRANSLATOR, PDF_READER, HIGHLIGHTER, VOCABULARY, WORD_CLOUD, VOICE_NOTE
    }

    /// <summary>
    /// The installed licence. None is installed, so every flag is off and the type is None.
    /// </summary>
    public class Licence
    {
        public enum OSVersion { Other, Vista, WIN7, WIN2008 }

        public enum LicenceType { None, ESL, Junior_ESL, Mobile, Enterprise, SchoolsSite, Market }

        private static Licence _instance;

        public static Licence GetInstance()
        {
            return _instance ?? (_instance = new Licence());
        }

        /// <summary>
        /// The folder the program runs from.
        /// </summary>
        public static string ApplicationPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/'); }
        }

        /// <summary>
        /// Empty: there is no activation file, so every File.Exists check on it fails.
        /// </summary>
        public static string ActivationFilePath
        {
            get { return string.Empty; }
        }

        public static string RegisterIniPath
        {
            get { return Path.Combine(ApplicationPath, "register.ini"); }
        }

        public bool Enterprise { get { return false; } }

        public bool Mobile { get { return false; } }

        public bool IsVirtualBuild { get { return false; } }

        public string sVirtualExePath { get { return string.Empty; } }

        public LicenceType Type { get { return LicenceType.None; } }

        /// <summary>
        /// The locale named by the first folder under the program's Locale folder; UK when there is
        /// none or its name is not a known locale.
        /// </summary>
        public RW8.Locale LocaleFromLocaleFolder
        {
            get
            {
                string folder = Path.Combine(ApplicationPath, "Locale");
                string name = Directory.Exists(folder) ? Directory.GetDirectories(folder).Select(Path.GetFileName).FirstOrDefault() : null;
                RW8.Locale locale;
                return name != null && Enum.TryParse(name, out locale) ? locale : RW8.Locale.UK;
            }
        }

        public OSVersion GetOSVersion()
        {
            Version version = Environment.OSVersion.Version;
            if (version.Major == 6 && version.Minor == 0)
                return OSVersion.Vista;
            if (version.Major == 6 && version.Minor == 1)
                return OSVersion.WIN7;
            return OSVersion.Other;
        }
    }

    public interface IRWLicence
    {
        MarketPlace Market { get; }
    }

    /// <summary>
    /// The licence file's contents. There is no licence file, so Load finds nothing and every
    /// value stays empty.
    /// </summary>
    public class RWLicence : IRWLicence
    {
        public static CultureInfo SystemCulture { get; set; }

        public static IRWLicence GetCurrentLicence(bool reload)
        {
            RWLicence licence = new RWLicence();
            licence.Load();
            return licence;
        }

        public MarketPlace Market { get; private set; }

        public Culture CultureIndicator { get; private set; }

        public SingleLicenceType Single_Licence_Type { get; private set; }

        public LicenceType LicenceType { get; private set; }

        public DateTime SugarLicenseCreationDate { get; private set; }

        public bool Reseller { get; private set; }

        public int RW_Medical { get; private set; }

        /// <summary>
        /// The licensed features by name; always empty.
        /// </summary>
        public Dictionary<string, string> Features { get; } = new Dictionary<string, string>();

        public void Load()
        {
        }
    }

    /// <summary>
    /// Works out the folder that holds the user's settings.
    /// </summary>
    public class UserManager
    {
        /// <summary>
        /// The user's own folder under the application data folder; never a network folder.
        /// </summary>
        public string ResolveUserPath(ref bool networkUser)
        {
            networkUser = false;
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Jalnetro", "ReadAndWrite");
        }
    }

    public static class MarketDiscovery
    {
        public static bool IsUnlicencedUser(RWLicence licence)
        {
            return true;
        }
    }

    public interface IActivation
    {
        void UpdateToolbarButtonsForExamModeWrapper(bool show);
    }

    /// <summary>
    /// Activation and sign-in. Nothing is activated, nobody signs in, and nothing is posted or
    /// written.
    /// </summary>
    public class Activation : IActivation
    {
        private static Activation _instance;

        public static Activation GetInstance()
        {
            return _instance ?? (_instance = new Activation());
        }

        public static bool IsFirstTimeRun
        {
            get { return false; }
        }

        public string ActivationCode
        {
            get { return string.Empty; }
        }

        public static bool LicenceFileExists()
        {
            return false;
        }

        public static bool IsFeatureActivated(FEATURE feature)
        {
            return false;
        }

        public static bool IsDefaultFeature(DEFAULT_FEATURES feature)
        {
            return false;
        }

        public static string GetDefaultIconSet()
        {
            return string.Empty;
        }

        public static string GetAdminFolder()
        {
            return string.Empty;
        }

        /// <summary>
        /// True in a remote desktop session.
        /// </summary>
        public static bool IsRemoteUser()
        {
            return System.Windows.Forms.SystemInformation.TerminalServerSession;
        }

        public static DateTime GetWorkplaceReleaseDate()
        {
            return DateTime.MinValue;
        }

        public static void SetToolbarAsLicenced()
        {
        }

        public static void ShowAllFeatures()
        {
        }

        public static void ShowFreemiumLicenceInformationOnTitleBar()
        {
        }

        public static void UpdateToolbarButtonsForExamMode(bool show)
        {
        }

        public static void UpdateToolbarButtonsForFeatureSwitcher()
        {
        }

        public static void UpdateToolbarButtonsForLockDownMode()
        {
        }

        public void UpdateToolbarButtonsForExamModeWrapper(bool show)
        {
            UpdateToolbarButtonsForExamMode(show);
        }

        public void InitialiseDefaultFeatures(string activationCode)
        {
        }

        /// <summary>
        /// The folder holding the licence's side files (rwl.dat, Manual.pdf): the program folder.
        /// </summary>
        public string GetLicFileFolder()
        {
            return Licence.ApplicationPath;
        }

        /// <summary>
        /// No licence: an empty serial and version.
        /// </summary>
        public string[] GetSerialAndVersionFromLicence()
        {
            return new[] { string.Empty, string.Empty };
        }

        public string GetSerialNumberFromRegisterINI()
        {
            return string.Empty;
        }

        public void PostActivityData(string activity, bool enterprise)
        {
        }

        public void PostSpellingData(string context, string errorWord, string replacement, string errorType, string date, bool enterprise)
        {
        }

        public void SignOut()
        {
        }
    }
}

namespace RW8
{
    /// <summary>
    /// The locales a licence can name.
    /// </summary>
    public enum Locale { UK, US, Australia, Canada, NewZealand, en_US, en_GB, MI }
}
