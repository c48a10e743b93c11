using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Runtime.CompilerServices;

/// <summary>
/// The user's settings: one instance for the whole application, loaded from and saved to the
/// settings file under the user path by Storage.
/// </summary>
public class ApplicationSettings : SettingsPart
{
    /// <summary>
    /// The picture dictionary's ways of taking its word.
    /// </summary>
    public enum ImageDictionaryType
    {
        MouseModeActive,
        ClipboardMode,
        ActiveMode
    }

    public static ApplicationSettings Instance { get; set; } = new ApplicationSettings();

    public AppBarSettings AppBar { get; } = new AppBarSettings();

    public ScanningSettings Scanning { get; } = new ScanningSettings();

    public SpeechSettings Speech { get; } = new SpeechSettings();

    public SpellingSettings Spelling { get; } = new SpellingSettings();

    public RW8.StudySkillsSettings StudySkills { get; } = new RW8.StudySkillsSettings();

    public TranslationSettings Translation { get; } = new TranslationSettings();

    public ScreenshotReaderSettings ScreenshotReader { get; } = new ScreenshotReaderSettings();

    public PredictionSettings Prediction { get; } = new PredictionSettings();

    public HomophoneSettings Homophones { get; } = new HomophoneSettings();

    public DictionarySettings Dictionary { get; } = new DictionarySettings();

    public CalculatorSettings Calculator { get; } = new CalculatorSettings();

    public FactFinderSettings FactFinder { get; } = new FactFinderSettings();

    public VocabularySettings Vocabulary { get; } = new VocabularySettings();

    public VoiceNoteSettings VoiceNote { get; } = new VoiceNoteSettings();

    public ScreenMaskingSettings ScreenMasking { get; } = new ScreenMaskingSettings();

    public FeatureSet FeatureSet { get; } = new FeatureSet();

    public CurrentPaths CurrentPath { get; } = new CurrentPaths();

    public CurrentUserState CurrentUserState { get; } = new CurrentUserState();

    /// <summary>
    /// Values the administrator sets in the application's configuration file; never saved.
    /// </summary>
    public ConfigSettings ConfigSettings { get; } = new ConfigSettings();

    /// <summary>
    /// Set at start-up from the localised toolbar title.
    /// </summary>
    public string ApplicationTitle { get; set; } = "Read&Write";

    public bool IsFirstTimeLoad { get; set; } = true;

    public bool IsGroupLicence { get; set; }

    public bool IsMultiUser { get; set; }

    public bool IsEnterprise { get; set; }

    public bool UseTextToSpeechComponent { get; set; }

    private bool showDebugWindow;

    public bool ShowDebugWindow
    {
        get => showDebugWindow;
        set => Set(ref showDebugWindow, value);
    }

    /// <summary>
    /// The title of the service bridge's dictionary window, by which an open one is found.
    /// </summary>
    public string GetServiceBridgeDictionaryWindowTitle()
    {
        return ApplicationTitle + " Dictionary";
    }
}

/// <summary>
/// A group of settings that tells its observers when one of its values changes. Storage saves
/// every public property with a getter and a setter.
/// </summary>
public abstract class SettingsPart : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Stores the value and raises PropertyChanged with the given name, only when it changes.
    /// </summary>
    protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
        {
            return;
        }
        field = value;
        OnPropertyChanged(propertyName);
    }

    protected void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

/// <summary>
/// The folders the application runs with: the user's own settings folder and the shared admin
/// folder.
/// </summary>
public class CurrentPaths : SettingsPart, RW8.ICurrentPaths
{
    public string UserPath { get; set; } = string.Empty;

    public string AdminPath { get; set; } = string.Empty;
}

public class CurrentUserState : SettingsPart
{
    /// <summary>
    /// True when the settings live on a network share for a roaming user.
    /// </summary>
    public bool NetworkUser { get; set; }
}

/// <summary>
/// The per-user feature switches of a multi-user setup.
/// </summary>
public class FeatureSet : SettingsPart
{
    public Dictionary<string, bool> Features { get; set; } = new Dictionary<string, bool>();

    /// <summary>
    /// A feature the set does not name is allowed.
    /// </summary>
    public bool GetFeatureSetting(string feature)
    {
        return !Features.TryGetValue(feature, out bool allowed) || allowed;
    }
}

/// <summary>
/// Settings read from the appSettings section of the application's configuration file.
/// </summary>
public class ConfigSettings
{
    public string DefaultPDFDirectoryPath => ConfigurationManager.AppSettings["DefaultPDFDirectoryPath"];
}
