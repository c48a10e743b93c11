/*
 * Drives a settings panel built from nested section controls. It registers each section with its
 * parent, binds every section to a shared view model from the application's locator, and switches
 * visibility between four views: a single chosen section, pinned quick settings, keyword search
 * results, and an admin-only view. A map of permanently hidden sections and controls is rebuilt
 * from the language, exam mode and licence market, and every visibility pass checks it so those
 * items never reappear. Registration must follow InitializeComponent because it reads the named
 * XAML controls, and the pinned list is rebuilt from the current exam, lockdown and workplace
 * flags on each ShowQuickSettings call. It also shows the dialogs that create or check the
 * settings and admin passwords, and stores new passwords encrypted.
 */
using CommonControls;
using Homophones.UI.Settings.Windows;
using RW8;
using Prism.Mvvm;
using RW8.Core.FeatureNotifier;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Jalnetro.AppBar.Wpf.Settings.ViewModels;
using Jalnetro.ReadAndWrite;
using Jalnetro.ReadAndWrite.UI.Settings.Windows;
using Jalnetro.ReadAndWrite.UI.Settings.ViewModels;
using static Jalnetro.AppBar.Wpf.Settings.ViewModels.AdminSettingsViewModel;
using Expander = System.Windows.Controls.Expander;
using Label = System.Windows.Controls.Label;
using UserControl = System.Windows.Controls.UserControl;
using Jalnetro.ReadAndWrite.Licensing;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// Interaction logic for SettingsControl.xaml
    /// </summary>
    public partial class SettingsControl : UserControl
    {
        /// <summary>
        /// Key passed to Encryption.Encrypt whenever a newly created settings password or network
        /// admin password is stored.
        /// </summary>
        internal const string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";

        /// <summary>
        /// Every registered section, keyed by its control Name. Item1 is the section itself and
        /// Item2 is its parent section, or null for a top-level section. The visibility passes
        /// treat a null Item2 as top level, so a child entry must name its parent here for that
        /// parent to be revealed along with it.
        /// </summary>
        private Dictionary<string, Tuple<SettingsSectionControl, SettingsSectionControl>> settingsSectionControls;

        /// <summary>
        /// Pinned settings as (section Name, control Name) pairs. The section name must be a key of
        /// settingsSectionControls, because ShowQuickSettings indexes that dictionary with it and
        /// would throw KeyNotFoundException otherwise.
        /// </summary>
        private List<Tuple<string, string>> quickSettings;

        private SpeechHookListener _speechListener;

        /// <summary>
        /// EnableAdminMode sets this to true, even when registering the admin section throws, and
        /// DisableAdminMode sets it to false.
        /// </summary>
        public bool AdminMode;
        /// <summary>
        /// Maps a section Name to a list of control names to keep hidden. An empty list hides the
        /// whole section, as IsPermanentlyHiddenSectionSetting checks. A non-empty list hides only
        /// those controls and leaves the section itself usable.
        /// </summary>
        private Dictionary<string, List<string>> permanentlyHiddenControls;

        /// <summary>
        /// Backing field for SettingSectionToggle; the property setter also pushes the value into
        /// the admin view model.
        /// </summary>
        private ISettingSectionToggle settingSectionToggle;

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsControl"/> class.
        /// </summary>
        public SettingsControl()
        {
            // The named child controls exist only after this call, and both the hidden-controls
            // map and the section registry read their Name values, so it must run first.
            InitializeComponent();
            // The map is created here because PopulatePermanentlyHiddenControls only clears it and
            // adds to it, and would fail on a null field.
            this.permanentlyHiddenControls = new Dictionary<string, List<string>>();
            this.PopulatePermanentlyHiddenControls(ApplicationSettings.Instance.AppBar.Language);
            // Builds the registry that search, quick settings and section display all iterate, so
            // it must exist before any of those public methods is called.
            InitialiseSettingsControls();

            // Pins are built once now and then rebuilt on every ShowQuickSettings call.
            this.InitialiseQuickSettings();
            if (SpeechHookListener.Instance == null)
            {
                _speechListener = SpeechHookListener.Instance;
            }

            // This code attaches the section view models only when the DataContext changes, not in
            // the constructor.
            this.DataContextChanged += this.SettingsControl_DataContextChanged;
            // Keeps the hidden-controls map in step with later changes to the global AppBar
            // settings.
            ApplicationSettings.Instance.AppBar.PropertyChanged += AppBar_PropertyChanged;
        }

        /// <summary>
        /// Setting this also passes the toggle to the admin section's view model, so
        /// AdminSettings.DataContext must already hold an AdminSettingsViewModel. A null
        /// DataContext gives a NullReferenceException and any other type gives an
        /// InvalidCastException.
        /// </summary>
        public ISettingSectionToggle SettingSectionToggle
        {
            get => this.settingSectionToggle;
            set
            {
                this.settingSectionToggle = value;
                ((AdminSettingsViewModel)this.AdminSettings.DataContext).SettingSectionToggle = value;
            }
        }

        /// <summary>
        /// Only Language, ExamMode and LockDownMode changes matter. Each one rebuilds the hidden
        /// map from scratch so that it reflects the current combination of inputs. The new map
        /// takes effect on the next visibility pass, not on what is already on screen.
        /// </summary>
        private void AppBar_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // On a language change the prediction window is rebound before the map is rebuilt;
            // neither step depends on the other's result.
            if (e.PropertyName == "Language")
            {
                // Restricting language based features based on changed language
                this.RestrictLanguageBasedFeaturesInSettings();

                // Updating permanent controls when language is restricted
                this.PopulatePermanentlyHiddenControls(ApplicationSettings.Instance.AppBar.Language);
            }
            // Permanent control restriction update for Exam Mode
            if (e.PropertyName == "ExamMode")
            {
                this.PopulatePermanentlyHiddenControls(ApplicationSettings.Instance.AppBar.Language);
            }
            // Permanent control restrictions for lock down mode
            if (e.PropertyName == "LockDownMode")
            {
                this.PopulatePermanentlyHiddenControls(ApplicationSettings.Instance.AppBar.Language);
            }
        }

        /// <summary>
        /// Restricting language based features based on changed language
        /// </summary>
        private void RestrictLanguageBasedFeaturesInSettings()
        {
            try
            {
                // FindResource throws when the locator is missing from application resources. The
                // catch logs that and leaves the current binding untouched.
                var vmsl = (SettingsViewModelLocator)Application.Current.FindResource("SettingsViewModelLocator");
                // Only the prediction window section is rebound on a language change. Every other
                // section keeps the view model attached in SettingsControl_DataContextChanged.
                this.PredictionSettings.PredictionWindowSettings.DataContext = vmsl.PredictionWindowSettingsViewModelInstance;
            }
            catch (Exception exception)
            {
                Trace.WriteLine("Error in method: " + exception.ToString());
            }
        }
        
        /// <summary>
        /// Populate the settings controls that should be disabled for the provided language.
        /// </summary>
        /// <param name="language">The active language.</param>
        private void PopulatePermanentlyHiddenControls(string language)
        {
            // Any exception stops the filling part way and is only logged, so the map can end up
            // holding just the entries added before the failure.
            try
            {
                // Cleared first so that switching away from a restricted language removes its
                // entries; every call rebuilds all the rules.
                this.permanentlyHiddenControls.Clear();
                // Spanish restrictions
                if (language == "es")
                {
                    // Disabling Word Bank Button in Setting. Applies to Spanish only
                    this.permanentlyHiddenControls.Add(
                        this.PredictionSettings.PredictionWindowSettings.Name,
                        new List<string>());
                    // Spanish hides the word bank button and the spelling-for-predictions control
                    // but keeps that setting's label, unlike the Nordic branch below.
                    this.permanentlyHiddenControls[this.PredictionSettings.PredictionWindowSettings.Name].Add(
                        this.PredictionSettings.PredictionWindowSettings.WordBankButton.Name);
                    this.permanentlyHiddenControls[this.PredictionSettings.PredictionWindowSettings.Name].Add(
                        this.PredictionSettings.PredictionWindowSettings.UseSpellingForPredictionsSettingControl
                            .Name);
                    // An empty list marks the whole prediction learning section as permanently
                    // hidden.
                    this.permanentlyHiddenControls.Add(
                        this.PredictionSettings.PredictionLearningSettings.Name,
                        new List<string>());
                }
                else if (
                    language == "da-DK"
                    || language == "nb-NO"
                    || language == "nn-NO"
                    || language == "sv-SE")
                {
                    // Same as Spanish plus the spelling label, so the Nordic locales hide three
                    // controls in the prediction window section.
                    this.permanentlyHiddenControls.Add(
                        this.PredictionSettings.PredictionWindowSettings.Name,
                        new List<string>());
                    this.permanentlyHiddenControls[this.PredictionSettings.PredictionWindowSettings.Name].Add(
                        this.PredictionSettings.PredictionWindowSettings.WordBankButton.Name);
                    this.permanentlyHiddenControls[this.PredictionSettings.PredictionWindowSettings.Name].Add(
                        this.PredictionSettings.PredictionWindowSettings.UseSpellingForPredictionsSettingsLabel
                            .Name);
                    this.permanentlyHiddenControls[this.PredictionSettings.PredictionWindowSettings.Name].Add(
                        this.PredictionSettings.PredictionWindowSettings.UseSpellingForPredictionsSettingControl
                            .Name);
                    // The whole learning section is hidden for these locales too.
                    this.permanentlyHiddenControls.Add(
                        this.PredictionSettings.PredictionLearningSettings.Name,
                        new List<string>());
                }
                
                // Hiding Certain settings in Exam Mode
                if (ApplicationSettings.Instance.AppBar.ExamMode)
                {
                    // Each exam-mode entry has an empty list, so these sections are hidden whole.
                    // Dictionary.Add throws on a duplicate key, so reusing a section already
                    // listed by the language rules would abort the rest of this method.
                    this.permanentlyHiddenControls.Add(this.TalkAndTypeSettings.Name, new List<string>());
                    this.permanentlyHiddenControls.Add(this.TalkAndTypeSettings.RecognitionSettings.Name, new List<string>());
                    this.permanentlyHiddenControls.Add(this.SpeechSettings.PronunciationSettings.Name, new List<string>());
                    this.permanentlyHiddenControls.Add(this.GeneralSettings.ToolBarSettings.Name, new List<string>());
                    this.permanentlyHiddenControls.Add(this.GeneralSettings.FeaturesSettings.Name, new List<string>());
                    this.permanentlyHiddenControls.Add(this.GeneralSettings.HotKeysSettings.Name, new List<string>());
                    this.permanentlyHiddenControls.Add(this.GeneralSettings.AdvancedGeneralSettings.Name, new List<string>());
                }

                // Reads the current licence. For the IxroVia market only the read-the-web control
                // inside the auto-read section is hidden; the list is non-empty, so the section
                // itself stays visible.
                if (Jalnetro.ReadAndWrite.Licensing.RWLicence.GetCurrentLicence(false).Market == Jalnetro.ReadAndWrite.Licensing.MarketPlace.IxroVia)
                {
                    this.permanentlyHiddenControls.Add(this.SpeechSettings.AutoReadSettings.Name, new List<string>());
                    this.permanentlyHiddenControls[this.SpeechSettings.AutoReadSettings.Name].Add(
                        this.SpeechSettings.AutoReadSettings.ReadTheWebSettingControl.Name);
                }
            }
            catch (Exception exception)
            {
                Trace.WriteLine("Error in method: " + exception.ToString());
            }
        }

        private void SettingsControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Same locator lookup as above; a missing resource lands in the catch before any
                // section is bound.
                var vmsl = (SettingsViewModelLocator)Application.Current.FindResource("SettingsViewModelLocator");
                // Each section is bound to a shared locator instance whatever the new DataContext
                // is, so assigning any DataContext re-attaches all of them. An exception stops the
                // sequence and leaves later sections with their previous DataContext.
                this.GeneralSettings.ToolBarSettings.DataContext = vmsl.ToolbarSettingsViewModelInstance;
                this.GeneralSettings.LanguageSettings.DataContext = vmsl.LanguageSettingsViewModelInstance;
                this.GeneralSettings.FeaturesSettings.DataContext = vmsl.FeaturesSettingsViewModelInstance;
                this.GeneralSettings.HotKeysSettings.DataContext = vmsl.HotKeySettingsViewModelInstance;
                this.GeneralSettings.AdvancedGeneralSettings.DataContext = vmsl.AdvancedGeneralSettingsViewModelInstance;

                this.SpeechSettings.VoiceSettings.DataContext = vmsl.VoiceSettingsViewModelInstance;

                this.SpeechSettings.AutoReadSettings.DataContext = vmsl.AutoReadSettingsViewModelInstance;

                this.SpeechSettings.HighlightingSettings.DataContext = vmsl.HighlightingSettingsViewModelInstance;

                this.SpeechSettings.PronunciationSettings.DataContext = vmsl.PronunciationsSettingsViewModelInstance;

                this.SpeechSettings.DragonSettings.DataContext = vmsl.DragonSettingsViewModelInstance;

                this.TalkAndTypeSettings.RecognitionSettings.DataContext = vmsl.RecognitionSettingsViewModelInstance;

                this.ScreenshotReaderSettings.DataContext = vmsl.ScreenshotReaderSettingsViewModelInstance;

                this.StudySkillsSettings.DataContext = vmsl.StudySkillsSettingsViewModelInstance;

                this.VocabularySettings.DataContext = vmsl.VocabularySettingsViewModelInstance;

                this.DictionarySettings.DataContext = vmsl.DictionarySettingsViewModelInstance;

                this.PredictionSettings.PredictionLearningSettings.DataContext = vmsl.PredictionLearningSettingsViewModelInstance;

                this.PredictionSettings.PredictionSpeechSettings.DataContext = vmsl.PredictionSpeechSettingsViewModelInstance;

                this.PredictionSettings.PredictionWindowSettings.DataContext = vmsl.PredictionWindowSettingsViewModelInstance;

                this.AboutSettings.DataContext = vmsl.AboutSettingsViewModelInstance;

                this.NoteSettings.DataContext = vmsl.VoiceNoteViewModelInstance;

                this.ScanningSettings.ImageAquistionSettings.DataContext = vmsl.ImageAquistionSettingsViewModelInstance;

                this.ScanningSettings.PageCountSettings.DataContext = vmsl.PageCountSettingsViewModelInstance;

                this.ScanningSettings.ScanOuputSettings.DataContext = vmsl.ScanOutputSettingsViewModelInstance;

                // SettingSectionToggle, PrePopulateExamUsers and the other admin helpers cast this
                // DataContext to AdminSettingsViewModel, so they assume this instance has that
                // type.
                this.AdminSettings.DataContext = vmsl.AdminSettingsViewModelInstance;

                this.ScreenMaskSettings.DataContext = vmsl.ScreenMaskSettingsViewModelInstance;

                this.TranslatorSettings.DataContext = vmsl.TranslationSettingsViewModelInstance;
                
                this.HomophonesSettings.DataContext = vmsl.HomophoneSettingsViewModelInstance;

                this.SpellingSettings.DataContext = vmsl.SpellingSettingsViewModelInstance;
            }
            catch (Exception exception)
            {
                Trace.WriteLine("Error in method: " + exception.ToString());
            }
        }

        private void InitialiseSettingsControls()
        {
            // Registers each section with its parent, pairing top-level sections with null.
            // Dictionary.Add throws on a duplicate Name and the constructor does not catch it, so
            // every section needs a unique Name.
            this.settingsSectionControls = new Dictionary<string, Tuple<SettingsSectionControl, SettingsSectionControl>>();
            this.settingsSectionControls.Add(this.GeneralSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.GeneralSettings, null));
            this.settingsSectionControls.Add(this.GeneralSettings.ToolBarSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.GeneralSettings.ToolBarSettings, this.GeneralSettings));
            this.settingsSectionControls.Add(this.GeneralSettings.LanguageSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.GeneralSettings.LanguageSettings, this.GeneralSettings));
            this.settingsSectionControls.Add(this.GeneralSettings.AdvancedGeneralSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.GeneralSettings.AdvancedGeneralSettings, this.GeneralSettings));
            this.settingsSectionControls.Add(this.GeneralSettings.FeaturesSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.GeneralSettings.FeaturesSettings, this.GeneralSettings));
            this.settingsSectionControls.Add(this.GeneralSettings.HotKeysSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.GeneralSettings.HotKeysSettings, this.GeneralSettings));

            this.settingsSectionControls.Add(this.SpeechSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.SpeechSettings, null));
            this.settingsSectionControls.Add(this.SpeechSettings.VoiceSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.SpeechSettings.VoiceSettings, this.SpeechSettings));
            this.settingsSectionControls.Add(this.SpeechSettings.AutoReadSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.SpeechSettings.AutoReadSettings, this.SpeechSettings));
            this.settingsSectionControls.Add(this.SpeechSettings.HighlightingSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.SpeechSettings.HighlightingSettings, this.SpeechSettings));
            this.settingsSectionControls.Add(this.SpeechSettings.PronunciationSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.SpeechSettings.PronunciationSettings, this.SpeechSettings));
            this.settingsSectionControls.Add(this.SpeechSettings.DragonSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.SpeechSettings.DragonSettings, this.SpeechSettings));

            this.settingsSectionControls.Add(this.TalkAndTypeSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.TalkAndTypeSettings, null));
            this.settingsSectionControls.Add(this.TalkAndTypeSettings.RecognitionSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.TalkAndTypeSettings.RecognitionSettings, this.TalkAndTypeSettings));

            this.settingsSectionControls.Add(this.StudySkillsSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.StudySkillsSettings, null));

            this.settingsSectionControls.Add(this.VocabularySettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.VocabularySettings, null));

            this.settingsSectionControls.Add(this.DictionarySettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.DictionarySettings, null));

            this.settingsSectionControls.Add(this.PredictionSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.PredictionSettings, null));
            this.settingsSectionControls.Add(this.PredictionSettings.PredictionWindowSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.PredictionSettings.PredictionWindowSettings, this.PredictionSettings));
            this.settingsSectionControls.Add(this.PredictionSettings.PredictionSpeechSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.PredictionSettings.PredictionSpeechSettings, this.PredictionSettings));
            this.settingsSectionControls.Add(this.PredictionSettings.PredictionLearningSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.PredictionSettings.PredictionLearningSettings, this.PredictionSettings));

            this.settingsSectionControls.Add(this.ScreenshotReaderSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.ScreenshotReaderSettings, null));

            this.settingsSectionControls.Add(this.AboutSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.AboutSettings, null));

            this.settingsSectionControls.Add(this.ScanningSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.ScanningSettings, null));
            this.settingsSectionControls.Add(this.ScanningSettings.ImageAquistionSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.ScanningSettings.ImageAquistionSettings, this.ScanningSettings));
            this.settingsSectionControls.Add(this.ScanningSettings.PageCountSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.ScanningSettings.PageCountSettings, this.ScanningSettings));
            this.settingsSectionControls.Add(this.ScanningSettings.ScanOuputSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.ScanningSettings.ScanOuputSettings, this.ScanningSettings));

            this.settingsSectionControls.Add(this.ScreenMaskSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.ScreenMaskSettings, null));

            this.settingsSectionControls.Add(this.SpellingSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.SpellingSettings, null));
            this.settingsSectionControls.Add(this.SpellingSettings.SpellingGeneralSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.SpellingSettings.SpellingGeneralSettings, this.SpellingSettings));
            this.settingsSectionControls.Add(this.SpellingSettings.SpellingVocabSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.SpellingSettings.SpellingVocabSettings, this.SpellingSettings));
            this.settingsSectionControls.Add(this.SpellingSettings.SpellingCustomWordSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.SpellingSettings.SpellingCustomWordSettings, this.SpellingSettings));

            this.settingsSectionControls.Add(this.TranslatorSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.TranslatorSettings, null));
            this.settingsSectionControls.Add(this.TranslatorSettings.TranslationLanguageSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.TranslatorSettings.TranslationLanguageSettings, this.TranslatorSettings));

            this.settingsSectionControls.Add(this.NoteSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.NoteSettings, null));

            //Checking license for market/individual user

            RWLicence license = new RWLicence();
            // Load fills the licence fields read below. The Homophones section is registered only
            // in the cases tested here.
            license.Load();

            // Example: an individual-user licence qualifies whatever its market or culture, while
            // a JalnetroCom licence qualifies only with English or SpanishSpain culture.
            if (license.Single_Licence_Type == SingleLicenceType.Jalnetro_Individual_User ||
                (license.Market == MarketPlace.JalnetroCom && (license.CultureIndicator == Culture.English || license.CultureIndicator == Culture.SpanishSpain)))
            {
                this.settingsSectionControls.Add(this.HomophonesSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.HomophonesSettings,null));
            }
            else if (license.Market == MarketPlace.IxroVia)
            {
                // IxroVia licences also get the section. Any other licence leaves it unregistered,
                // so the search, quick-settings and section loops never touch it.
                this.settingsSectionControls.Add(this.HomophonesSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.HomophonesSettings, null));
            }
        }

        /// <summary>
        /// Rebuilds the pinned list from scratch, checking the flags in priority order. Exam mode
        /// wins over lockdown, lockdown wins over the workplace theme, and the standard pins are
        /// used only when none of them is set.
        /// </summary>
        public void InitialiseQuickSettings()
        {
            this.quickSettings = new List<Tuple<string, string>>();
            if (ApplicationSettings.Instance.AppBar.ExamMode)
            {
                InitialiseExamModeQuickSettings();
            }
            else if (ApplicationSettings.Instance.AppBar.LockDownMode)
            {
                InitialiseLockDownModeQuickSettings();
            }
            else if (ApplicationSettings.Instance.AppBar.UseWorkplaceTheme)
            {
                InitialiseWorkplaceQuickSettings();
            }
            else
            {
                InitialiseStandardQuickSettings();
            }
        }

        private void InitialiseStandardQuickSettings()
        {
            // The standard pins start with four auto-read controls that every locale gets.
            this.quickSettings.Add(new Tuple<string, string>(this.SpeechSettings.AutoReadSettings.Name, this.SpeechSettings.AutoReadSettings.ReadTheWebSettingControl.Name));
            this.quickSettings.Add(new Tuple<string, string>(this.SpeechSettings.AutoReadSettings.Name, this.SpeechSettings.AutoReadSettings.SpeakAsITypeSettingControl.Name));
            this.quickSettings.Add(new Tuple<string, string>(this.SpeechSettings.AutoReadSettings.Name, this.SpeechSettings.AutoReadSettings.ScreenReadingEnabledSettingControl.Name));
            this.quickSettings.Add(new Tuple<string, string>(this.SpeechSettings.AutoReadSettings.Name, this.SpeechSettings.AutoReadSettings.ContinuousReadingSettingControl.Name));

            var currentCulture = ApplicationSettings.Instance.AppBar.Language;
            // Gated locales stop here, so they see just the four auto-read pins above.
            if (CommonControls.LanguagePackLocales.IsGatedLocale(currentCulture) == true)
            {
                return;
            }
            // Every non-gated locale also gets the popup dictionary pin.
            this.quickSettings.Add(new Tuple<string, string>(this.DictionarySettings.Name, this.DictionarySettings.PopupDictionarySettingControl.Name));

            RWLicence license = new RWLicence();
            license.Load();
            // Example: with RW_Medical equal to 1 and culture "en", the professional dictionary
            // pin is added as long as "en" is not a service bridge language. "ar" never gets it,
            // nor does any licence whose RW_Medical is 0.
            if (!CommonControls.LanguageRestriction.GetInstance().IsServiceBridgeLanguage(currentCulture) &&
                currentCulture != "ar" && license.RW_Medical == 1)
            {
                this.quickSettings.Add(new Tuple<string, string>(this.SpellingSettings.SpellingVocabSettings.Name, this.SpellingSettings.SpellingVocabSettings.professionalDictControl.Name));
            }
        }

        private void InitialiseExamModeQuickSettings()
        {
            // Replaces the list made in InitialiseQuickSettings. Exam mode pins voice choice,
            // speed and pitch plus three auto-read controls, with no dictionary or spelling pins.
            this.quickSettings = new List<Tuple<string, string>>();

            this.quickSettings.Add(new Tuple<string, string>(this.SpeechSettings.VoiceSettings.Name, this.SpeechSettings.VoiceSettings.VoiceSettingControl.Name));
            this.quickSettings.Add(new Tuple<string, string>(this.SpeechSettings.VoiceSettings.Name, this.SpeechSettings.VoiceSettings.VoiceSpeedSettingControl.Name));
            this.quickSettings.Add(new Tuple<string, string>(this.SpeechSettings.VoiceSettings.Name, this.SpeechSettings.VoiceSettings.VoicePitchSettingControl.Name));

            this.quickSettings.Add(new Tuple<string, string>(this.SpeechSettings.AutoReadSettings.Name, this.SpeechSettings.AutoReadSettings.SpeakAsITypeSettingControl.Name));
            this.quickSettings.Add(new Tuple<string, string>(this.SpeechSettings.AutoReadSettings.Name, this.SpeechSettings.AutoReadSettings.ContinuousReadingSettingControl.Name));
            this.quickSettings.Add(new Tuple<string, string>(this.SpeechSettings.AutoReadSettings.Name, this.SpeechSettings.AutoReadSettings.ReadByControl.Name));
        }

        private void InitialiseLockDownModeQuickSettings()
        {
            // Lockdown pins four voice controls, including word pause, which exam mode lacks.
            this.quickSettings = new List<Tuple<string, string>>();

            this.quickSettings.Add(new Tuple<string, string>(this.SpeechSettings.VoiceSettings.Name, this.SpeechSettings.VoiceSettings.VoiceSettingControl.Name));
            this.quickSettings.Add(new Tuple<string, string>(this.SpeechSettings.VoiceSettings.Name, this.SpeechSettings.VoiceSettings.VoiceSpeedSettingControl.Name));
            this.quickSettings.Add(new Tuple<string, string>(this.SpeechSettings.VoiceSettings.Name, this.SpeechSettings.VoiceSettings.WordPauseSettingControl.Name));
            this.quickSettings.Add(new Tuple<string, string>(this.SpeechSettings.VoiceSettings.Name, this.SpeechSettings.VoiceSettings.VoicePitchSettingControl.Name));
        }

        private void InitialiseWorkplaceQuickSettings()
        {
            // The workplace theme pins nothing, so ShowQuickSettings collapses every registered
            // section.
            this.quickSettings = new List<Tuple<string, string>>();
        }

        /// <summary>
        /// Determine which section of the settings to show
        /// </summary>
        /// <param name="settingTitle">The title of the setting to show</param>
        public void ShowSettingSection(string settingTitle)
        {
            // Hide All
            HideAllSections();

            // Show Specific
            var settingControl = (Control)FindName(settingTitle + "Settings");
            // FindName turns a title such as "Speech" into "SpeechSettings". If no element has
            // that name, the method returns with every top-level section still collapsed by
            // HideAllSections.
            if (settingControl != null)
            {
                // A section whose hidden list is empty is never shown through this path, even when
                // it is asked for by name.
                if (this.IsPermanentlyHiddenSectionSetting(settingControl.Name) == false)
                {
                    settingControl.Visibility = Visibility.Visible;

                    // Show Specific Parents
                    foreach (var set in this.settingsSectionControls)
                    {
                        // Every registered child section, not only those under the chosen one, is
                        // made visible unless it is permanently hidden. Children of other
                        // top-level sections stay out of sight because their collapsed parents
                        // cover them.
                        if (set.Value.Item2 != null)
                        {
                            // Hide any permanently disabled settings too
                            if (this.IsPermanentlyHiddenSectionSetting(set.Value.Item1.Name) == true)
                            {
                                set.Value.Item1.Visibility = Visibility.Collapsed;
                            }
                            else
                                set.Value.Item1.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Perform setting search
        /// </summary>
        /// <param name="searchTerm">The search term to use in the search.</param>
        public void DoSettingSearch(string searchTerm)
        {
            // In exam mode the search does nothing and leaves the current visibility in place. A
            // null searchTerm throws at ToLower.
            if (!ApplicationSettings.Instance.AppBar.ExamMode)
            {
                // Collapsed first because Homophones has a registry entry only for some licences;
                // when it is registered, the loop below sets its visibility again.
                this.HomophonesSettings.Visibility = Visibility.Collapsed;
                foreach (KeyValuePair<string, Tuple<SettingsSectionControl, SettingsSectionControl>> settingControl in this.settingsSectionControls)
                {
                    // Each section is searched on its own, parents and children alike, with the
                    // term lowercased once per section.
                    this.SearchSettingSection(settingControl.Value.Item1, searchTerm.ToLower());
                }
            }
        }

        /// <summary>
        /// Enables the admin mode.
        /// </summary>
        public void EnableAdminMode()
        {
            try
            {
                // The admin section is registered as its own parent, so its Item2 is non-null and
                // HideAllSections does not collapse it. Calling this twice throws on the duplicate
                // key; the catch logs it and AdminMode is still set.
                this.settingsSectionControls.Add(this.AdminSettings.Name, new Tuple<SettingsSectionControl, SettingsSectionControl>(this.AdminSettings, this.AdminSettings));
                foreach (KeyValuePair<string, Tuple<SettingsSectionControl, SettingsSectionControl>> settingControl in this.settingsSectionControls)
                {
                    // Every other registered section is collapsed so that only the admin section
                    // remains on view.
                    if (settingControl.Key != this.AdminSettings.Name)
                        settingControl.Value.Item1.Visibility = Visibility.Collapsed;
                    else
                        settingControl.Value.Item1.Visibility = Visibility.Visible;
                }
            }
            catch (Exception exception)
            {
                Trace.WriteLine("Error in method: " + exception.ToString());
            }

            this.AdminMode = true;
        }

        /// <summary>
        /// Pre-populates the exam group name and image from the users previously saved in an exam.
        /// </summary>
        public async void PrePopulateExamUsers()
        {
            // Because this method is async void, the caller gets control back before the exam
            // group users are populated and cannot await the work.
            await ((AdminSettingsViewModel)AdminSettings.DataContext).PopulateExamGroupUsers();
        }

        /// <summary>
        /// Setting the turn off clear schedule popup button visibility
        /// </summary>
        public void SetTurnOffClearScheduleButtonVisibility()
        {
            
            ((AdminSettingsViewModel)AdminSettings.DataContext).SetTurnOffClearScheduleButtonVisibility();
        }

        /// <summary>
        /// Setting the date range display field.
        /// </summary>
        public void SetDateRangeDisplay()
        {
            ((AdminSettingsViewModel)AdminSettings.DataContext).UpdateDateRangeText();
        }

        /// <summary>
        /// Shows the admin password dialog and returns whether to allow proceeding or not.
        /// </summary>
        public bool ShowAdminPassword(bool GroupMode)
        {
            // Every branch returns the dialog's result. GroupMode chooses a password held in
            // network settings over a local admin account.
            AdminPasswordViewModel apvm = new AdminPasswordViewModel();
            if (GroupMode)
            {
                // With no network admin password yet, the dialog collects a new one. It is
                // encrypted with EncryptionKey, written to the network user settings and saved
                // through NetworkStorage before the method returns true.
                if (!apvm.DoesAdminPasswordExist())
                {
                    apvm.CreateAdminAcccount = true;
                    apvm.ShowPasswordOnly = true;
                    apvm.Message = string.Empty;
                    if (apvm.LoadAdminPasswordWindow(apvm))
                    {
                        // The encrypted value is saved before returning, so a later call finds an
                        // existing password and takes the verify branch.
                        NetworkApplicationSettings.Instance.UserSet.AdminSettingsWindow = Encryption.Encrypt(apvm.Password, EncryptionKey).ToString();
                        NetworkStorage networkStorage = new NetworkStorage();
                        networkStorage.SaveSettings();
                        return true;
                    }
                    else { return false; }
                }
                else
                {
                    apvm.ShowPasswordOnly = true;
                    apvm.Message = string.Empty;
                    // The stored encrypted value is handed to the dialog view model as
                    // UserPassword; the outcome is whatever LoadAdminPasswordWindow reports.
                    apvm.UserPassword = NetworkApplicationSettings.Instance.UserSet.AdminSettingsWindow;
                    if (apvm.LoadAdminPasswordWindow(apvm))
                    {
                        return true;
                    }
                    else { return false; }
                }
            }
            else
            {
                // With no local admin account, the entered password becomes a new user named
                // AdministratorName. It is added through a newly constructed
                // AdminSettingsViewModel, not the one bound to AdminSettings.
                if (!apvm.DoesAdminAccountExist())
                {
                    apvm.CreateAdminAcccount = true;
                    if (apvm.LoadAdminPasswordWindow(apvm))
                    {
                        AdminSettingsViewModel vm = new AdminSettingsViewModel(NetworkApplicationSettings.Instance.Mode, FeatureChangeNotifier.Instance);
                        SharedUserItem item = new SharedUserItem();
                        item.Name = AdminPasswordViewModel.AdministratorName;
                        item.Password = apvm.Password;
                        vm.AddUser(item);
                        return true;
                    }
                    else { return false; }
                }
                else
                {
                    // An existing local account gets a password-only prompt with no stored value
                    // passed in.
                    apvm.ShowPasswordOnly = true;
                    apvm.Message = string.Empty;
                    if (apvm.LoadAdminPasswordWindow(apvm))
                    {
                        return true;
                    }
                    else {return false;}
                }
            }
        }

        /// <summary>
        /// Returns true when a new settings password was created or the dialog accepted the saved
        /// one. It returns false when the dialog declines, and false when anything throws, which is
        /// logged.
        /// </summary>
        public bool ShowPassword(string _settingsPassword)
        {
            bool result = false;

            PasswordViewModel apvm = new PasswordViewModel();

            try
            {
                // A null or empty saved password means none exists yet, so the dialog creates one
                // and its encrypted form is stored in AppBar.SettingsWindow.
                if (String.IsNullOrEmpty(_settingsPassword))
                {
                    apvm.CreatePassword = true;
                    if (apvm.LoadAdminPasswordWindow(apvm))
                    {
                        ApplicationSettings.Instance.AppBar.SettingsWindow = Encryption.Encrypt(apvm.Password, EncryptionKey);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // An existing password is handed to the dialog as SavedPassword with
                    // CreatePassword off, so it prompts rather than creates.
                    apvm.SavedPassword = _settingsPassword;
                    apvm.CreatePassword = false;
                    apvm.Message = string.Empty;
                    if (!apvm.LoadAdminPasswordWindow(apvm))
                    {
                        return false;
                    }
                }
                // Reached only when the create or verify branch finished without returning false.
                result = true;
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception);
            }

            return result;
        }

        /// <summary>
        /// Disables the admin mode.
        /// </summary>
        public void DisableAdminMode()
        {
            // Collapses the admin section before unregistering it. Other sections stay collapsed
            // until a later show, search or quick-settings pass sets them.
            foreach (KeyValuePair<string, Tuple<SettingsSectionControl, SettingsSectionControl>> settingControl in this.settingsSectionControls)
            {
                if (settingControl.Key == this.AdminSettings.Name)
                {
                    settingControl.Value.Item1.Visibility = Visibility.Collapsed;
                }
            }

            // If admin mode was never enabled, Remove returns false and changes nothing.
            this.settingsSectionControls.Remove(this.AdminSettings.Name);
            this.AdminMode = false;
        }

        /// <summary>
        /// Display the settings based on saved quick settings
        /// </summary>
        public void ShowQuickSettings()
        {
            // The pinned list is rebuilt on each call so that a change of exam, lockdown or
            // workplace mode since the last call takes effect.
            this.InitialiseQuickSettings();
            //Ensure we're not keeping any old data and it's in a fresh state.
            this.DataContext = ApplicationSettings.Instance;

            // Holds the names of sections with at least one pin, plus their parents. Example: the
            // four standard auto-read pins add AutoReadSettings and its parent SpeechSettings only
            // once.
            var settingsToShow = new List<string>();
            //Foreach settings that are pinned
            foreach (var quickSet in this.quickSettings)
            {
                // We don't want to display each section again. Just ensure each one has been added to the list of sections to show.
                if (!settingsToShow.Contains(quickSet.Item1))
                {
                    settingsToShow.Add(quickSet.Item1);
                    // The parent is added as well, because a child section is not seen while its
                    // parent is collapsed.
                    if (this.settingsSectionControls[quickSet.Item1].Item2 != null)
                    {
                        settingsToShow.Add(this.settingsSectionControls[quickSet.Item1].Item2.Name);
                    }

                    // hide all controls except labels for this section
                    foreach (FrameworkElement setting in this.settingsSectionControls[quickSet.Item1].Item1.SettingControls)
                    {
                        // Labels keep their current visibility. Every other control in the section
                        // is collapsed here, and the next pass re-shows only the pinned ones.
                        if (setting.GetType() != typeof(Label))
                        {
                            setting.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }

            // show the pinned settings controls
            foreach (var quickSet in this.quickSettings)
            {
                // FindName returns null when the name is not in the section's scope. Such pins are
                // skipped, as are permanently hidden controls.
                var quickSetControl = (Control)this.settingsSectionControls[quickSet.Item1].Item1.FindName(quickSet.Item2);
                if ((!this.IsPermanentlyHiddenControl(quickSet.Item1, quickSet.Item2))
                    && (quickSetControl != null))
                {
                    quickSetControl.Visibility = Visibility.Visible;
                }
            }

            // hide setting sections that don't have pinned settings in them.
            foreach (var set in this.settingsSectionControls)
            {
                // A pinned section still collapses if it is hidden whole, and every section
                // without a pin collapses.
                if (settingsToShow.Contains(set.Value.Item1.Name))
                {
                    // Hide if permanently hidden
                    if (!this.IsPermanentlyHiddenSectionSetting(set.Value.Item1.Name))
                        set.Value.Item1.Visibility = Visibility.Visible;
                    else
                        set.Value.Item1.Visibility = Visibility.Collapsed;
                }
                else
                {
                    set.Value.Item1.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Hides all sections.
        /// </summary>
        private void HideAllSections()
        {
            // Homophones is registered only for some licences, but its menu item may show under others
            this.HomophonesSettings.Visibility = Visibility.Collapsed;
            // Hide All the Settings controls
            foreach (var set in this.settingsSectionControls)
            {
                // Hide All the Setting controls
                foreach (FrameworkElement setting in set.Value.Item1.SettingControls)
                {
                    // Resets each control to visible unless it is permanently hidden, which undoes
                    // the filtering left behind by a search or by quick settings.
                    if (this.IsPermanentlyHiddenControl(set.Key, setting.Name))
                    {
                        setting.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        setting.Visibility = Visibility.Visible;
                    }
                }

                // Only top-level sections are collapsed here. Child sections keep their
                // visibility, and ShowSettingSection sets them afterwards.
                if (set.Value.Item2 == null)
                {
                    set.Value.Item1.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Determines whether the control is permanently hidden.
        /// </summary>
        private bool IsPermanentlyHiddenControl(string sectionName, string controlName)
        {
            var result = false;

            try
            {
                // A section missing from the map hides nothing. A null sectionName makes
                // ContainsKey throw ArgumentNullException, which is logged and yields false.
                result = this.permanentlyHiddenControls.ContainsKey(sectionName) && this.permanentlyHiddenControls[sectionName].Contains(controlName);
            }
            catch (Exception exception)
            {
                Trace.WriteLine("Error in method " + exception.ToString());
            }
            return result;
        }

        private bool IsPermanentlyHiddenSectionSetting(string sectionName)
        {
            // True only for sections mapped to an empty list; sections with listed controls stay
            // visible. Unlike IsPermanentlyHiddenControl there is no catch here, so a null name
            // throws to the caller.
            return this.permanentlyHiddenControls.ContainsKey(sectionName) && this.permanentlyHiddenControls[sectionName].Count == 0;
        }

        /// <summary>
        /// Search Settings Section
        /// </summary>
        /// <param name="settingsSection">The settings section to search.</param>
        /// <param name="searchTerm">The search term to use in the search.</param>
        private void SearchSettingSection(SettingsSectionControl settingsSection, string searchTerm)
        {
            FrameworkElement setting = null;
            FrameworkElement foundSetting = null;
            bool foundSearchTerm = false;
            // A blank or whitespace term leaves the section's controls as they were, but the
            // section still collapses because foundSearchTerm stays false.
            if (searchTerm.Trim() != string.Empty)
            {
                foreach (var searchTerms in settingsSection.SearchTerms)
                {
                    setting = searchTerms.Key;
                    // Matching controls are shown and the rest collapsed. A match on a permanently
                    // hidden control still collapses it. foundSetting ends up holding the last
                    // match in the enumeration.
                    if (searchTerms.Value.Contains(searchTerm) && !this.IsPermanentlyHiddenControl(settingsSection.Name, setting.Name))
                    {
                        setting.Visibility = Visibility.Visible;
                        foundSearchTerm = true;
                        foundSetting = setting;
                    }
                    else
                    {
                        setting.Visibility = Visibility.Collapsed;
                    }
                }
            }

            // The section is visible only when at least one of its own controls matched.
            settingsSection.Visibility = foundSearchTerm ? Visibility.Visible : Visibility.Collapsed;

            // Do not show any permanent disabled settings
            if (this.IsPermanentlyHiddenSectionSetting(settingsSection.Name))
            {
                // Hiding a section whole overrides any matches, and the early return also skips
                // the parent reveal and the expander step.
                settingsSection.Visibility = Visibility.Collapsed;
                return;
            }

            // A child with a match reveals its parent. The parent's own pass sets its visibility
            // from its own matches, so this reveal holds only if that pass ran earlier.
            if (this.settingsSectionControls[settingsSection.Name].Item2 != null)
            {
                if (settingsSection.Visibility == Visibility.Visible)
                {
                    this.settingsSectionControls[settingsSection.Name].Item2.Visibility = Visibility.Visible;
                }
            }

            if (foundSearchTerm && setting != null)
            {
                // Only the Expander around the last matching control is opened. Expanders holding
                // earlier matches keep their current state.
                var parentExpander = FindParent<Expander>(foundSetting);
                if (parentExpander != null)
                {
                    parentExpander.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// Determines the specified parent is an expander.
        /// </summary>
        /// <param name="child">Child to search.</param>
        /// <returns>If this method find the parent expander, an expander will be returned. Otherwise, null will be returned.</returns>
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            // Walks up the visual tree recursively. At the root GetParent returns null, the next
            // call hits this check, and the method returns null.
            if (child == null)
            {
                return null;
            }

            // A child that is already of type T is returned itself rather than one of its
            // ancestors.
            if (child is T)
            {
                return child as T;
            }

            if (child is FrameworkElement)
            {
                (child as FrameworkElement).ApplyTemplate();
            }

            // Example: for a CheckBox inside an Expander's content, the walk passes through the
            // intermediate panels and presenters until it meets the Expander.
            DependencyObject parent = VisualTreeHelper.GetParent(child);

            if (parent is T)
                return parent as T;
            return FindParent<T>(parent);
        }
    }
}
