using Jalnetro.AppBar.Wpf.Settings.ViewModels;

namespace Jalnetro.ReadAndWrite.UI.Settings.ViewModels
{
    /// <summary>
    /// The application resource "SettingsViewModelLocator": one data context per settings
    /// section, made on first use. A section without a view model of its own binds its part of
    /// the settings directly.
    /// </summary>
    public class SettingsViewModelLocator
    {
        private static ApplicationSettings Settings => ApplicationSettings.Instance;

        private ToolbarSettingsViewModel toolbarSettingsViewModel;
        private LanguageSettingsViewModel languageSettingsViewModel;
        private FeaturesSettingsViewModel featuresSettingsViewModel;
        private HotKeySettingsViewModel hotKeySettingsViewModel;
        private AdvancedGeneralSettingsViewModel advancedGeneralSettingsViewModel;
        private VoiceSettingsViewModel voiceSettingsViewModel;
        private PronunciationsSettingsViewModel pronunciationsSettingsViewModel;
        private StudySkillsSettingsViewModel studySkillsSettingsViewModel;
        private VocabularySettingsViewModel vocabularySettingsViewModel;
        private NoteSettingsViewModel noteSettingsViewModel;
        private ScanOutputSettingsViewModel scanOutputSettingsViewModel;
        private AdminSettingsViewModel adminSettingsViewModel;
        private TranslationSettingsViewModel translationSettingsViewModel;
        private HomophoneSettingsViewModel homophoneSettingsViewModel;

        public ToolbarSettingsViewModel ToolbarSettingsViewModelInstance =>
            toolbarSettingsViewModel ?? (toolbarSettingsViewModel = new ToolbarSettingsViewModel(Settings.AppBar, CommonControls.Resources.Instance));

        public LanguageSettingsViewModel LanguageSettingsViewModelInstance =>
            languageSettingsViewModel ?? (languageSettingsViewModel = new LanguageSettingsViewModel(Settings.AppBar, CommonControls.Resources.Instance));

        public FeaturesSettingsViewModel FeaturesSettingsViewModelInstance =>
            featuresSettingsViewModel ?? (featuresSettingsViewModel = new FeaturesSettingsViewModel(Settings, Settings.AppBar, RW8.Core.FeatureNotifier.FeatureChangeNotifier.Instance));

        public HotKeySettingsViewModel HotKeySettingsViewModelInstance =>
            hotKeySettingsViewModel ?? (hotKeySettingsViewModel = new HotKeySettingsViewModel(Settings));

        public AdvancedGeneralSettingsViewModel AdvancedGeneralSettingsViewModelInstance =>
            advancedGeneralSettingsViewModel ?? (advancedGeneralSettingsViewModel = new AdvancedGeneralSettingsViewModel());

        public VoiceSettingsViewModel VoiceSettingsViewModelInstance =>
            voiceSettingsViewModel ?? (voiceSettingsViewModel = new VoiceSettingsViewModel(Settings.Speech, RW8.SpeechHookListener.Instance));

        public object AutoReadSettingsViewModelInstance => Settings.Speech;

        public object HighlightingSettingsViewModelInstance => Settings.Speech;

        public PronunciationsSettingsViewModel PronunciationsSettingsViewModelInstance =>
            pronunciationsSettingsViewModel ?? (pronunciationsSettingsViewModel = new PronunciationsSettingsViewModel(Settings.Speech.PronunciationItems));

        public object DragonSettingsViewModelInstance => Settings.Speech;

        public object RecognitionSettingsViewModelInstance => Settings.Speech;

        public object ScreenshotReaderSettingsViewModelInstance => Settings.ScreenshotReader;

        public StudySkillsSettingsViewModel StudySkillsSettingsViewModelInstance =>
            studySkillsSettingsViewModel ?? (studySkillsSettingsViewModel = new StudySkillsSettingsViewModel(Settings.StudySkills, CommonControls.Resources.Instance));

        public VocabularySettingsViewModel VocabularySettingsViewModelInstance =>
            vocabularySettingsViewModel ?? (vocabularySettingsViewModel = new VocabularySettingsViewModel(Settings.Vocabulary));

        public object DictionarySettingsViewModelInstance => Settings.Dictionary;

        public object PredictionLearningSettingsViewModelInstance => Settings.Prediction;

        public object PredictionSpeechSettingsViewModelInstance => Settings.Prediction;

        public object PredictionWindowSettingsViewModelInstance => Settings.Prediction;

        public object AboutSettingsViewModelInstance => Settings;

        public NoteSettingsViewModel VoiceNoteViewModelInstance =>
            noteSettingsViewModel ?? (noteSettingsViewModel = new NoteSettingsViewModel(Settings.VoiceNote));

        public object ImageAquistionSettingsViewModelInstance => Settings.Scanning;

        public object PageCountSettingsViewModelInstance => Settings.Scanning;

        public ScanOutputSettingsViewModel ScanOutputSettingsViewModelInstance =>
            scanOutputSettingsViewModel ?? (scanOutputSettingsViewModel = new ScanOutputSettingsViewModel(Settings.Scanning));

        public AdminSettingsViewModel AdminSettingsViewModelInstance =>
            adminSettingsViewModel ?? (adminSettingsViewModel = new AdminSettingsViewModel(NetworkApplicationSettings.Instance.Mode, RW8.Core.FeatureNotifier.FeatureChangeNotifier.Instance));

        public object ScreenMaskSettingsViewModelInstance => Settings.ScreenMasking;

        public TranslationSettingsViewModel TranslationSettingsViewModelInstance =>
            translationSettingsViewModel ?? (translationSettingsViewModel = new TranslationSettingsViewModel(Settings.Translation));

        public HomophoneSettingsViewModel HomophoneSettingsViewModelInstance =>
            homophoneSettingsViewModel ?? (homophoneSettingsViewModel = new HomophoneSettingsViewModel(Settings.Homophones, CommonControls.Resources.Instance));

        public object SpellingSettingsViewModelInstance => Settings.Spelling;
    }
}
