using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Dictionary_Application_Layer;
using Dictionary_Presentation_Layer;
using Jalnetro.ReadAndWrite.Licensing;
using Jalnetro_Application_Services.Activity_Logging;
using Jalnetro_Presentation_Services.Common_Dialogs;
using PredictionInterface;
using PredictionPresentation;
using THControls;
using HighlightingEngine = Highlighter.FunctionBank;

namespace RW8
{
    /// <summary>
    /// The controller's own frame: its state, its construction from the toolbar window, the
    /// toolbar and the settings storage, and its shutdown.
    /// </summary>
    public partial class AppBarListener
    {
        #region Constants

        /// <summary>
        /// The narrowest the floating or anchored toolbar may be.
        /// </summary>
        private const int MINIMUM_WIDTH = 300;

        /// <summary>
        /// The hotkey that moves the keyboard focus to the toolbar; it is never locked.
        /// </summary>
        private const string KeyboardAccessFeature = "Keyboard Access to Read&Write";

        /// <summary>
        /// Hotkey ids (compared without regard to case) and the feature item (its sName) each one
        /// needs; Rewind and Forward go with Play. Ids not listed need the feature of the same name.
        /// </summary>
        private static readonly Dictionary<string, string> HotKeyFeatureMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "spelling", "Spell" },
            { "hidden_spelling", "Spell" },
            { "check it", "CheckIt" },
            { "prediction", "Prediction" },
            { "hidden_prediction", "Prediction" },
            { "dictionary", "Dictionary" },
            { "hidden_dictionary", "Dictionary" },
            { "pop-up dictionary", "Dictionary" },
            { "image dictionary", "ImageDictionary" },
            { "picture dictionary", "ImageDictionary" },
            { "hidden_image dictionary", "ImageDictionary" },
            { "speak current", "Play" },
            { "hidden_speak current", "Play" },
            { "rewind speech", "Play" },
            { "hidden_rewind speech", "Play" },
            { "fast forward speech", "Play" },
            { "hidden_fast forward speech", "Play" },
            { "pause speech", "Pause" },
            { "hidden_pause speech", "Pause" },
            { "stop speech", "Stop" },
            { "hidden_stop speech", "Stop" },
            { "scan text", "Scan" },
            { "hidden_scan text", "Scan" },
            { "audio maker", "AudioMaker" },
            { "hidden_speech maker", "AudioMaker" },
            { "talk&type", "TalkAndType" },
            { "translator", "Translator" },
            { "hidden_translator", "Translator" },
            { "screenshot reader", "ScreenshotReader_" },
            { "hidden_screenshot reader", "ScreenshotReader_" },
            { "highlight yellow", "StudyYellow" },
            { "highlight blue", "StudyBlue" },
            { "highlight green", "StudyGreen" },
            { "highlight pink", "StudyPink" },
            { "erase highlights", "StudyClear" },
            { "collect highlights", "StudyCollect" },
            { "vocabulary", "VocabList" },
            { "hidden_study skills vocabulary tool", "VocabList" },
            { "pdf reader", "PDFAloud" },
            { "hidden_pdf aloud", "PDFAloud" },
            { "screen masking", "ScreenMasking" },
            { "hidden_screen masking", "ScreenMasking" },
            { "voice note", "VoiceNote" }
        };

        #endregion

        #region Events

        public event DisplayMenuDelegate DisplayMenuEvent;

        public event BuildSideMenuDelegate BuildSideMenuEvent;

        public event EventHandler DictionaryOpened;

        public event EventHandler PictureDictionaryOpened;

        private delegate void PostSpellingThread(string context, string errorword, string replacement, string errortype, string date, bool enterprise);

        #endregion

        #region Fields

        private readonly IMyAppBar _appbar;
        private readonly IToolBarControl _toolbar;
        private Storage _storage;
        private ApplicationSettings _settings;
        private SpeechSettings _selfDataSettings;
        private Licence _licence;
        private HighlightingEngine _hClass;
        private SpeechHookListener _SpeechHookListener;
        private ScreenReading _screenReading;
        private ActivityLogMain _activityLogMain;
        private VirtualLog _virtualLog;
        private SplashScreen _frmSplash;
        private DriveWatcher fNative;

        private string _userpath = string.Empty;
        private string _passedAdminPath = string.Empty;
        private string _sVideoToursPath = @"\VideoTours\";
        private double _dblDPIRatio = 1.0;
        private int _iDPIScreensWidth;
        private int _iDPIScreensHeight;
        private bool _highContrast;

        // Engines and windows, each created when first needed.
        private Dictionary _dictionary;
        private MiniDictionaryPresenter _miniDictionary;
        private DictionaryViewModel dictionaryViewModel;
        private DictionaryViewModel pictureDictionaryViewModel;
        private ImageDictionaryForm m_imageDictionaryForm;
        private SpellInterface.SpellingMain _speller;
        private SpellPresentation.SpellDialog _SpellDialog;
        private SpellingPresentation.SpellingViewModel spellingViewModel;
        private SpellAloudForm frmSpellaloud;
        private Jalnetro.ReadAndWrite.CheckIt.CheckIt checkIt;
        private PredictionMain _predManager;
        private IPredictWin interfacePredWin;
        private PredictionViewModel predictionViewModel;
        private PredictionWindow _predWind;
        private Process _predictionComponentProcess;
        private volatile bool _predictionProcessRunning;
        private ProgressDialog _progDialog;
        private global::RW8.Homophones.Homophones _homophones;
        private WindowsFormsWrapper.MainWindow mainWindow;
        private THCalculators2.Calculators _calculators2;
        private FactFinderWizard2.FactFinderWizard _factFinderWizard2;
        private AdminFactFinderSettings _ffSettings;
        private Jalnetro.ReadAndWrite.PropertyController.PropertyControllerEventWrapper m_propertyControllerWrapper;
        private ResearchWindowToolbar.ResearchFolderToolbarViewModel researchToolbarViewModel;
        private Daisy.DaisyDriver _daisyDriver;
        private OptionsPanels.Main IOptions;
        private VocabularyList.VocabViewModel vocabViewModel;
        private VoiceNote.VoiceNoteViewModel voiceNoteViewModel;
        private AudioMaker.AudioMakerViewModel audioMakerViewModel;
        private Jalnetro.ReadAndWrite.ScreenMasking.ScreenMasking screenMasking;
        private ScreenShotDriver.SSDriver _ScreenShotDriver;
        private ArrayList ScreenShotCurrentWords;
        private ScanningPresentation.ScanningViewModel scanViewModel;
        private ScanningPresentation.Abbyy12ScanningViewModel scanNewOcrViewModel;
        private SpeechRecognition.VistaSpeechRecognition speechRecognition;
        private SpeechRecognition.VistaClientIPC speechRecognitionVirtual;
        private FolderBrowser Browser;

        // System-wide hotkeys: the fourteen slots the settings can fill, and those registered.
        private readonly SystemHotkey.SystemHotkey HotKey1 = new SystemHotkey.SystemHotkey();
        private readonly SystemHotkey.SystemHotkey HotKey2 = new SystemHotkey.SystemHotkey();
        private readonly SystemHotkey.SystemHotkey HotKey3 = new SystemHotkey.SystemHotkey();
        private readonly SystemHotkey.SystemHotkey HotKey4 = new SystemHotkey.SystemHotkey();
        private readonly SystemHotkey.SystemHotkey HotKey5 = new SystemHotkey.SystemHotkey();
        private readonly SystemHotkey.SystemHotkey HotKey6 = new SystemHotkey.SystemHotkey();
        private readonly SystemHotkey.SystemHotkey HotKey7 = new SystemHotkey.SystemHotkey();
        private readonly SystemHotkey.SystemHotkey HotKey8 = new SystemHotkey.SystemHotkey();
        private readonly SystemHotkey.SystemHotkey HotKey9 = new SystemHotkey.SystemHotkey();
        private readonly SystemHotkey.SystemHotkey HotKey10 = new SystemHotkey.SystemHotkey();
        private readonly SystemHotkey.SystemHotkey HotKey11 = new SystemHotkey.SystemHotkey();
        private readonly SystemHotkey.SystemHotkey HotKey12 = new SystemHotkey.SystemHotkey();
        private readonly SystemHotkey.SystemHotkey HotKey13 = new SystemHotkey.SystemHotkey();
        private readonly SystemHotkey.SystemHotkey HotKey14 = new SystemHotkey.SystemHotkey();
        private readonly ArrayList _AllHotKeys = new ArrayList();

        // Which windows are open; DialogsOnScreen lets only one of them open at a time.
        private bool _spellDialogOpen;
        private bool _textReaderDialogOpen;
        private bool _pronunciationTutorOpen;
        private bool _factFinderOptionsDialogOpen;
        private bool _factFinderManualTextEntryOpen;
        private bool _calculatorDialogOpen;
        private bool _speechMakerDialogOpen;
        private bool _daisyDialogOpen;
        private bool _OptionsPanelOpened;
        private bool _wordWizardDialogOpen;
        private bool _speechInputOpen;
        private bool _spellAloudOpen;
        private bool _screenshotOptionsOpen;
        private bool _screenMaskOptionsOpen;
        private bool _verbConjugationDialogOpen;
        private bool _vocabToolDialogOpen;
        private bool _voiceNoteDialogOpen;
        private bool _downloadPredFileDialogOpen;
        private bool _wordCloudDialogOpen;
        private bool _homophonesDialogOpen;
        private bool _showHidehomophonesOpen;
        private bool _imageDictionaryDialogOpen;
        private bool _scanningInProcess;
        private bool _blnScreenShotInUse;

        // State of the features.
        private bool _autoHideCheck;
        private bool _doTrans;
        private bool _UseScreenMasking;
        private bool _blnHasBeenInitialised;
        private bool _PropertyControllerLoad;
        private bool _canLoadPropertyController = true;
        private bool _RWNotRunBefore = true;
        private bool blnPredictionFirstLoad = true;
        private bool blnWebHoverActive;
        private bool _blnExtensionFound;
        private bool _blnUpdateFound;
        private bool _blnPDFAloudHasBeenOpened;
        private bool _lastDaisyPage;
        private bool _firstDaisyPage;
        private bool _DictHasSelection;
        private bool _DictAddSpace;
        private bool _speechStarted;
        private bool _StickRemoved;
        private uint focusHwndPreExe;
        private string _lastDictText = string.Empty;
        private string _lastScreenReadingText = string.Empty;
        private DateTime _lastScreenReadTime = DateTime.MinValue;

        // The session's figures for the activity log.
        private readonly DateTime _logonTime = DateTime.Now;
        private int _WordsTypedCount;
        private int _ErrorsTypedCount;
        private string _WordsLookedUp = string.Empty;
        private bool blnWrittenAlready;

        #endregion

        #region Constructor

        /// <summary>
        /// Takes the toolbar window, its buttons and the loaded settings storage, and listens to
        /// them. The engines start in RegisterForTemplateMessage.
        /// </summary>
        public AppBarListener(IMyAppBar appbar, IToolBarControl toolbar, Storage storage)
        {
            _appbar = appbar;
            _toolbar = toolbar;
            _storage = storage;
            _settings = ApplicationSettings.Instance;
            _selfDataSettings = _settings.Speech;
            _licence = Licence.GetInstance();
            _activityLogMain = ActivityLogMain.GetInstance();
            _virtualLog = new VirtualLog(_settings.CurrentPath.UserPath + "\\VirtualLog.txt");

            _frmSplash = new SplashScreen { Text = _settings.ApplicationTitle };
            _frmSplash.Show();

            try
            {
                using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                {
                    _dblDPIRatio = graphics.DpiX / 96.0;
                }
                Rectangle screen = Screen.PrimaryScreen.Bounds;
                _iDPIScreensWidth = (int)(screen.Width * _dblDPIRatio);
                _iDPIScreensHeight = (int)(screen.Height * _dblDPIRatio);
                _appbar.DPIRatio = _dblDPIRatio;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }

            _appbar.AppBarDockChanged += _appbar_AppBarDockChanged;
            _appbar.Resizing += _appbar_Resizing;
            _appbar.ReAlignTimerTick += _appbar_ReAlignTimerTick;
            _appbar.Deactivate += _appbar_Deactivate;
            _appbar.MouseMove += _appbar_MouseMove;
            _appbar.Closing += _appbar_Closing;
            _toolbar.ButtonClick += _toolbar_ButtonClick;
            _toolbar.DropClick += _toolbar_DropClick;
            RW8.Core.FeatureNotifier.FeatureChangeNotifier.Instance.FeatureChanged += FeatureChanged;

            foreach (SystemHotkey.SystemHotkey hotKey in new[] { HotKey1, HotKey2, HotKey3, HotKey4, HotKey5, HotKey6, HotKey7, HotKey8, HotKey9, HotKey10, HotKey11, HotKey12, HotKey13, HotKey14 })
            {
                hotKey.Pressed += HotKey_Pressed;
            }

            _SpellDialog = new SpellPresentation.SpellDialog();
            _SpellDialog.SpellWord += _SpellDialog_SpellWord;
            _SpellDialog.SpellLogPost += _SpellDialog_SpellLogPost;
            _SpellDialog.Closing += _SpellDialog_Closing;
            _SpellDialog.VisibleChanged += _SpellDialog_VisibleChanged;

            // A toolbar run from a removable drive shuts down when that drive goes.
            if (_licence.Mobile)
            {
                fNative = new DriveWatcher();
                fNative.OnVolumeInserted += fNative_OnVolumeInserted;
            }

            // The engine reads its copy of the settings in the temp folder.
            CopySettingsINIToPC();
        }

        #endregion

        #region Shutdown

        /// <summary>
        /// Ends the session: logs it, releases the hotkeys and the prediction process, and saves
        /// the settings back into the user folder.
        /// </summary>
        public void Dispose()
        {
            try
            {
                CopyPDFAloudSettingsToRWUserFolder("11.0");
                WriteActivityLog(true);
                UnsubscribeHotkeys(true);
                HotKeysDispose();
                if (_predictionProcessRunning)
                {
                    SendMessageToPredictionProcess("DISPOSE");
                }
                fNative?.DestroyHandle();
                CopySettingsINIfromPC();
                _storage.SaveSettings();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        #endregion

        #region Helpers the pieces call

        /// <summary>
        /// Whether a click or hotkey may act: only while the licence is activated on this machine.
        /// </summary>
        private bool UserInteraction()
        {
            return File.Exists(Licence.ActivationFilePath);
        }

        private void ShowMessage(string message, string title)
        {
            new MessageBoxDialog
            {
                MessageText = message,
                WindowTitle = title
            }.Show();
        }

        /// <summary>
        /// The dictionary window is open while its view model exists.
        /// </summary>
        private bool DictionaryDialogOpen()
        {
            return dictionaryViewModel != null;
        }

        /// <summary>
        /// The word to look up: the selection, or the word at the cursor when nothing is selected.
        /// A replacement from the dictionary then replaces the selection, keeping its trailing
        /// space.
        /// </summary>
        private string DictionaryGetWord()
        {
            string word = _hClass.GetSelectionText(false) ?? string.Empty;
            _DictHasSelection = word != string.Empty;
            _DictAddSpace = word.EndsWith(" ");
            if (!_DictHasSelection)
            {
                word = _hClass.GetCurrentRange(HighlightingEngine.SelectionType.byWordComparison, out var _) ?? string.Empty;
            }

            word = word.Trim();
            if (word != string.Empty)
            {
                dictionaryForm_WordLookedUp(word);
            }
            return word;
        }

        private void InitialiseCalculators()
        {
            if (_calculators2 == null)
            {
                _calculators2 = new THCalculators2.Calculators();
                _calculators2.SpeakText += _calculators_SpeakText;
                _calculators2.ReplaceText += _calculators_ReplaceText;
                _calculators2.Error += _calculators_Error;
                _calculators2.SaveSettings += _calculators_SaveSettings;
            }
        }

        private void InitialiseFactFinderWizard()
        {
            _storage.LoadFactFinderSites();
            if (_factFinderWizard2 == null)
            {
                _factFinderWizard2 = new FactFinderWizard2.FactFinderWizard();
                _factFinderWizard2.AddNewEntry += _factFinderWizard_AddNewEntry;
                _factFinderWizard2.Error += _factFinderWizard_Error;
                _factFinderWizard2.ShowMessageBox += _factFinderWizard_ShowMessageBox;
            }
        }

        /// <summary>
        /// Opens the speech input window for the window the user was working in. While it is open
        /// the speech buttons and web reading are off; frmSpeechInput_Closing gives them back.
        /// </summary>
        private void DoSpeechToText()
        {
            if (!_settings.Speech.ScreenReadingEnabled)
            {
                _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
            }
            if (DialogsOnScreen())
            {
                return;
            }

            _hClass.SetTargetWindow();
            TalkAndType.SpeechInputForm speechInput = new TalkAndType.SpeechInputForm(this);
            speechInput.Closing += frmSpeechInput_Closing;
            _speechInputOpen = true;
            _toolbar.setEnabled("Play", false);
            _toolbar.setEnabled("Pause", false);
            _toolbar.setEnabled("Forward", false);
            _toolbar.setEnabled("Rewind", false);
            _hClass.WebHighlighting = false;
            speechInput.Show();
        }

        /// <summary>
        /// The word banks are chosen in the prediction options.
        /// </summary>
        private void OpenWordBanksWindow()
        {
            if (!_settings.Speech.ScreenReadingEnabled)
            {
                _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
            }
            if (DialogsOnScreen())
            {
                return;
            }
            InitialiseOptionsPanels();
            IOptions.OpenPredictionOptions();
            _OptionsPanelOpened = true;
        }

        /// <summary>
        /// Clicks the buttons whose state the settings keep, so the saved reading modes apply
        /// when the toolbar is shown.
        /// </summary>
        public void ClickButtonsSavedInSettings()
        {
            _toolbar.ChangeButtonToggleState(_settings.Speech.ReadTheWeb, "ReadTheWeb", true);
            if (_settings.Speech.ReadTheWeb)
            {
                ClickButton("WebHighlightChange");
            }
            if (_settings.Speech.ScreenReadingEnabled)
            {
                ClickButton("MenuChangeScreenReading");
            }
        }

        /// <summary>
        /// The name of a stored toolbar colour, for analytics: a known colour's name, or the
        /// colour as stored.
        /// </summary>
        public string GetToolbarColor(string colour)
        {
            try
            {
                Color color = ColorTranslator.FromHtml(colour);
                return color.IsNamedColor ? color.Name : colour;
            }
            catch (Exception)
            {
                return colour;
            }
        }

        public void SetToolbarColor(string colour)
        {
            _appbar.AppBarBackgroundColor = colour;
        }

        /// <summary>
        /// The engine fell back to the voices installed on this computer.
        /// </summary>
        private void OfflineSpeechActivated()
        {
            Trace.WriteLine("Offline speech activated");
            ShowMessage("Online voices are not available. Speech will use the voices installed on this computer.", _settings.ApplicationTitle);
        }

        /// <summary>
        /// Makes sure the speech system is running before something is spoken, trying up to three
        /// times.
        /// </summary>
        private void CheckSpeechStatus(int attempt)
        {
            try
            {
                _SpeechHookListener = SpeechHookListener.Instance;
                _speechStarted = _SpeechHookListener.SpeechManager != null;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
            if (!_speechStarted && attempt < 2)
            {
                CheckSpeechStatus(attempt + 1);
            }
        }

        /// <summary>
        /// The engine takes changed speech settings as if the speech options had been confirmed.
        /// </summary>
        private void Speech_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IOptions_SpeechOptOKEventHandler();
            Analytics.Analytics.Send(e.PropertyName + " - " + Analytics.Analytics.EventAction.Selected.ToString(), 1);
        }

        /// <summary>
        /// PDF Aloud reads the user's pronunciations from its own files.
        /// </summary>
        private void Speech_PronunciationItemChanged(object sender, EventArgs e)
        {
            SetupPDFAloudForAdobe();
        }

        private void PronunciationItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SetupPDFAloudForAdobe();
        }

        #endregion
    }

    /// <summary>
    /// The log a virtualised build keeps in the user folder, written a session at a time.
    /// </summary>
    internal class VirtualLog
    {
        private readonly string _path;
        private StreamWriter _writer;

        public VirtualLog(string path)
        {
            _path = path;
        }

        public void BeginSession()
        {
            _writer = new StreamWriter(_path, true);
            _writer.WriteLine(DateTime.Now.ToString("dd MMM yyyy HH:mm:ss"));
        }

        public void WriteLine(string text)
        {
            _writer.WriteLine(text);
        }

        public void NewLine()
        {
            _writer.WriteLine();
        }

        public void EndSession()
        {
            _writer.Close();
            _writer = null;
        }
    }

    /// <summary>
    /// Tells of drives arriving or going, with the mask of their drive letters (bit 0 is A:).
    /// </summary>
    internal class DriveWatcher : NativeWindow
    {
        public delegate void VolumeChanged(int aMask);

        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        private const int DBT_DEVTYP_VOLUME = 2;

        public event VolumeChanged OnVolumeInserted;

        public DriveWatcher()
        {
            CreateHandle(new CreateParams());
        }

        protected override void WndProc(ref Message m)
        {
            int change = (int)m.WParam;
            if (m.Msg == WM_DEVICECHANGE && (change == DBT_DEVICEARRIVAL || change == DBT_DEVICEREMOVECOMPLETE) && m.LParam != IntPtr.Zero
                && System.Runtime.InteropServices.Marshal.ReadInt32(m.LParam, 4) == DBT_DEVTYP_VOLUME)
            {
                // DEV_BROADCAST_VOLUME: size, device type, reserved, then the unit mask.
                OnVolumeInserted?.Invoke(System.Runtime.InteropServices.Marshal.ReadInt32(m.LParam, 12));
            }
            base.WndProc(ref m);
        }
    }
}
