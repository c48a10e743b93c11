/*
 * Declares the settings contracts that each toolbar feature reads and writes, plus a process-wide
 * notifier for features being switched on or off. The toolbar and voice settings also raise
 * INotifyPropertyChanged, so listeners can react to edits. The other interfaces are plain get/set
 * contracts. FeatureChangeNotifier is one shared Instance, and NotifyFeatureChanged simply raises
 * FeatureChanged with the feature name and its new state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RW8
{
    /// <summary>
    /// The toolbar settings the toolbar page and exam mode work with.
    /// </summary>
    public interface IToolbarSettings : INotifyPropertyChanged
    {
        IEnumerable<string> AllIconSizes { get; }
        IEnumerable<string> AllIconSets { get; }
        string ToolbarIconSize { get; set; }
        string ToolbarIconSet { get; set; }
        string optToolbarBackColour { get; set; }
        string WorkplaceTheme { get; set; }
        bool UseWorkplaceTheme { get; set; }
        bool NewToolbarOption { get; set; }
        bool ShowText { get; set; }
        bool RunOnStartUp { get; set; }
        bool LockDownMode { get; set; }
        bool ExamMode { get; set; }
        AppBarSettings.BibliographyFormat Bibliography { get; set; }
        /// <summary>
        /// Market is read-only through this interface, unlike the other toolbar settings.
        /// </summary>
        AppBarSettings.Marketplace Market { get; }
    }

    public interface ILanguageSettings
    {
        /// <summary>
        /// The culture name of the application's language, e.g. "en-GB".
        /// </summary>
        string Language { get; set; }
    }

    public interface IVoiceSettings : INotifyPropertyChanged
    {
        string CurrentVoice { get; set; }
        int VoiceSpeed { get; set; }
        int VoicePitch { get; set; }
        int WordPause { get; set; }
        bool UseVoiceSpeedHotKey { get; set; }
    }

    public interface IStudySkillsSettings
    {
        bool CollectYellowHighlight { get; set; }
        bool CollectBlueHighlight { get; set; }
        bool CollectGreenHighlight { get; set; }
        bool CollectPinkHighlight { get; set; }
        bool MultiDocHighlighting { get; set; }
        StudySkillsSettings.HighlightSep HighlightSeparator { get; set; }
        StudySkillsSettings.ColorSep ColorSeparator { get; set; }
        StudySkillsSettings.HighlightOrderBy CollectOrder { get; set; }
    }

    public interface ITranslationSettings
    {
        string FromLanguage { get; set; }
        string ToLanguage { get; set; }
        /// <summary>
        /// VoiceSpeed is a string here, while IVoiceSettings has an int VoiceSpeed.
        /// </summary>
        string VoiceSpeed { get; set; }
        int FontSize { get; set; }
        string BackgroundColor { get; set; }
    }

    public interface IVocabularySettings
    {
        bool VocabListWindow { get; set; }
        bool VocabListImages { get; set; }
        bool VocabListDefinitions { get; set; }
    }

    public interface IVoiceNoteSettings
    {
        bool InsertInDoc { get; set; }
    }

    /// <summary>
    /// The homophone checker's settings and its list of ignored words.
    /// </summary>
    public interface IHomophone
    {
        string HighlightColour { get; set; }
        bool IncludeConfusables { get; set; }
        bool MoveNext { get; set; }
        bool BasicDatabase { get; set; }
        void IgnoreListReset();
        void AddToIgnoreList(string word);
        string[] getIgnoreArray();
    }

    public interface ICurrentPaths
    {
        string UserPath { get; }
    }
}

namespace RW8.Core.FeatureNotifier
{
    public interface IFeatureChangeNotifier
    {
        void NotifyFeatureChanged(string featureName, bool status);
    }

    /// <summary>
    /// Passes a feature switched on or off in the settings to whoever listens, such as the
    /// toolbar controller's hotkeys.
    /// </summary>
    public class FeatureChangeNotifier : IFeatureChangeNotifier
    {
        /// <summary>
        /// A single instance is created when the type is first initialised, so publishers and
        /// subscribers share the same event.
        /// </summary>
        public static FeatureChangeNotifier Instance { get; } = new FeatureChangeNotifier();

        /// <summary>
        /// Handlers receive the feature name and its new on/off state.
        /// </summary>
        public event Action<string, bool> FeatureChanged;

        public void NotifyFeatureChanged(string featureName, bool status)
        {
            // With no subscribers this call does nothing. Handlers run synchronously on the
            // caller's thread, in the order they subscribed. An exception from one handler stops
            // the rest from running.
            FeatureChanged?.Invoke(featureName, status);
        }
    }
}
