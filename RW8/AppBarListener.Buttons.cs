/*
 * Dispatches every toolbar and menu command of the app bar from one string tag to the feature it
 * names. ClickButton first refreshes the shared settings and highlighting singletons and records
 * the click in the activity log and in analytics. It then checks that user interaction is allowed
 * before one large switch runs the feature. Most features keep their window, form or view model in
 * a field of the partial class, create it on first use and hook its Closing handler once. They
 * then flip a toolbar toggle or an "open" flag that other members read, and many cases first stop
 * speech and call DialogsOnScreen so that tool windows do not stack up. Any exception is traced
 * and resets the scanning and screenshot flags.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Interop;
using Microsoft.Win32;
using CommonControls;
using CommonControls.OS;
using Dictionary_Application_Layer;
using Dictionary_Presentation_Layer;
using PredictionInterface;
using PredictionPresentation;
using SpellingPresentation;
using Jalnetro.ReadAndWrite.Licensing;
using Jalnetro_Application_Services.Activity_Logging;
using Jalnetro_Presentation_Services;
using Jalnetro_Technical_Services.General;
using VerbConjugation;
using WordCloud;
using HighlightingEngine = Highlighter.FunctionBank;
using AnalyticsCapture = Highlighter_AppBar.AnalyticsCapture.AnalyticsCapture;

namespace RW8
{
    public partial class AppBarListener : IAppBarListener, IDisposable, ScanningPresentation.IScanningListener, IPictureDictionaryListener, IPredictionListener, ISpellingListener, IResourceStyleEditor, IPDFReaderController, TalkAndType.ISpeechListener, IPredictionProcessCommunicator
    {
        /// <summary>
        /// Runs one toolbar command named by ButtonTag; dictionaryText is read only by the
        /// Dictionary case, where a non-empty value is looked up instead of the current word and an
        /// empty string means "use the selection". Nothing is returned: the effects are windows
        /// opened or closed, toolbar toggle states, open flags and settings changes. The method can
        /// call itself, as the WordCloud case does with "WebHighlightChange", and that nested call
        /// is logged and counted as a click of its own.
        /// </summary>
        public void ClickButton(string ButtonTag, string dictionaryText = "")
        {
            // The whole body sits in one try, so a failure in any feature ends here instead of
            // reaching the caller; the catch at the bottom traces it and clears the scanning and
            // screenshot-in-use flags.
            try {
                // The settings and highlighting singletons are read into fields on every click, so
                // each case works on the current instances, and the toolbar is attached to the
                // engine before any case asks it to toggle buttons.
                _settings = ApplicationSettings.Instance;
                _hClass = HighlightingEngine.Instance;
                _hClass.ToolBar = _toolbar;
                // The value is thrown away; reading Instance only makes sure the fact-finder admin
                // settings object exists before any fact-finder case runs.
                _ = AdminFactFinderSettings.Instance;
                // Clearing this keyboard hook flag on every click means a button press never
                // leaves keystrokes being discarded because of an earlier state.
                Hooking.KeyBoardHook.DiscardAllKeys = false;

                // Logs button key id.
                ButtonClickedItems bci = new ButtonClickedItems(ButtonTag);
                // The activity log gets the tag exactly as passed in, before the analytics
                // renaming below, so logged ids stay the internal names such as StudyGreen.
                _activityLogMain.GeneralActivity.ButtonClickedAddItem(bci);

                // Start of analytics //
                Analytics.Analytics.ScreenView = HighlightingEngine.Instance.WindowType.ToString();

                // For these window types the screen view gains the last dash-separated part of the
                // window title. Split always yields at least one element, so a title with no dash
                // is used whole; for a title "Notes - Site - App" the last part is " App" and the
                // view becomes the window type name, " - " and " App".
                if (Analytics.Analytics.ScreenView.ToLower() == "edgeapp" || Analytics.Analytics.ScreenView.ToLower() == "other" || Analytics.Analytics.ScreenView.ToLower().Contains("uiautomation")) {
                    try {
                        string lastPartBeforeSlash = HighlightingEngine.Instance.WindowTitle;

                        var arr = HighlightingEngine.Instance.WindowTitle.Split('-');
                        if (arr.Length > 0) {
                            lastPartBeforeSlash = arr[arr.Length - 1];
                        }

                        Analytics.Analytics.ScreenView = HighlightingEngine.Instance.WindowType.ToString() + " - " + lastPartBeforeSlash;
                    } catch (Exception e) {
                        // A failure while reading the title only loses the title suffix; the
                        // screen view keeps the plain window type name set above.
                        Trace.WriteLine("Error in method: " + e.Message);
                    }
                } else {
                    // The Word version is looked up once and kept in the analytics field; later
                    // clicks in MSWord windows skip the lookup because the field is no longer
                    // empty.
                    if (HighlightingEngine.Instance.WindowType == HighlightingEngine.WindowTypes.MSWord && string.IsNullOrEmpty(Analytics.Analytics.MSWordVersion)) {
                        Analytics.Analytics.MSWordVersion = GetMSWordVersion();
                    }
                }

                // Short internal tags are turned into readable names so analytics carries the
                // readable name. The renamed tag is also what the main switch sees, which is why
                // each readable name here, such as "Green Highlighter" or "Picture Dictionary",
                // also has a case label of its own below.
                switch (ButtonTag) {
                    case "StudyGreen":
                        ButtonTag = "Green Highlighter";
                        break;
                    case "StudyClear":
                        ButtonTag = "Clear Highlights";
                        break;
                    case "StudyPink":
                        ButtonTag = "Pink Highlighter";
                        break;
                    case "StudyBlue":
                        ButtonTag = "Blue Highlighter";
                        break;
                    case "ScreenshotReader_":
                        ButtonTag = "Screenshot Reader";
                        break;
                    case "StudyYellow":
                        ButtonTag = "Yellow Highlighter";
                        break;
                    case "ImageDictionary":
                        ButtonTag = "Picture Dictionary";
                        break;
                    case "StudyCollect":
                        ButtonTag = "Collect Highlights";
                        break;
                }
                // One analytics event is sent per click, named from the possibly renamed tag and
                // the Clicked action, with a value of 1.
                Analytics.Analytics.Send(ButtonTag + " - " + Analytics.Analytics.EventAction.Clicked, 1);
                // End of analytics //

                if (ButtonTag.ToLower() != "help" && !UserInteractionAllowed()) {
                    return;
                }

                #region Main Switch Statement

                // Several labels share one case where a feature has both a menu caption and a
                // toolbar tag. Tags with no label fall to default, which acts only on tags
                // starting with "FF".
                switch (ButtonTag) {
                    case "CheckIt":
                    case "Spell":
                        // Spelling server processes are ended before either spelling path starts,
                        // so each click begins with none of them running.
                        Jalnetro.ReadAndWrite.CheckIt.CheckIt.KillSpellingServerProcesses();
                        // With ShowCheckIt on, this block handles the whole click and always
                        // leaves the switch by break or return; with it off, the spelling window
                        // path after the block runs instead.
                        if (ApplicationSettings.Instance.Spelling.ShowCheckIt) {
                            // CheckIt and prediction do not run together: while prediction is open
                            // a non-modal message asks the user to switch a feature off, and
                            // nothing starts.
                            if (_hClass.PredictionOpen) {
                                new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                    MessageText = CommonControls.Resources.Instance.GetLocalizedValue("ToolbarSwitchOffFeature"),
                                    WindowTitle = _settings.ApplicationTitle
                                }.Show();
                                return;
                            }
                            // The CheckIt object is created lazily and kept in a field until
                            // toggled off. The SessionSwitch handler is attached only when a new
                            // object is made and detached when it is stopped, so there is one
                            // subscription while the object exists.
                            if (checkIt == null) {
                                IRWLicence checkItLicence = RWLicence.GetCurrentLicence(false);
                                bool sendReplacementAnalytics = true;
                                // Education-market licences turn off replacement analytics for
                                // CheckIt; every other market leaves it on.
                                if (checkItLicence.Market == MarketPlace.Education) {
                                    sendReplacementAnalytics = false;
                                }
                                checkIt = new Jalnetro.ReadAndWrite.CheckIt.CheckIt(_toolbar, _dictionary);
                                checkIt.SendReplacementAnalytics = sendReplacementAnalytics;
                                SystemEvents.SessionSwitch += SystemEvents_SessionSwitch;
                            }
                            // A click on a running CheckIt is a toggle-off: it stops, the field is
                            // cleared so the next click builds a fresh object, and the session
                            // handler is removed.
                            if (checkIt.IsOn) {
                                checkIt.Stop(false);
                                checkIt = null;
                                SystemEvents.SessionSwitch -= SystemEvents_SessionSwitch;
                                break;
                            }
                            // Speech is stopped unless screen reading is enabled, so reading aloud
                            // does not continue over the tool being opened; the same step appears
                            // at the start of most cases below.
                            if (!_settings.Speech.ScreenReadingEnabled) {
                                _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                            }
                            // The target window is taken and the engine resynchronised before the
                            // handle is read, so the handle is that of the window the user was
                            // working in when clicking.
                            _hClass.SetTargetWindow();
                            _hClass.ReSynchronise();
                            uint targetWindow = _hClass.getTargetWindowHandle;
                            if (_hClass.WindowType == HighlightingEngine.WindowTypes.MSWord) {
                                // In MSWord windows the CheckItInDocument setting chooses between
                                // the guided window and working in the document; a null value
                                // makes .Value throw, which ends the click in the outer catch.
                                bool? checkItInDocument = ApplicationSettings.Instance.Spelling.CheckItInDocument;
                                // With in-document checking off, Word always gets the guided
                                // window, plus an extra analytics event whose name includes "MS
                                // Word".
                                if (!checkItInDocument.Value) {
                                    Analytics.Analytics.Send(ButtonTag + " - MS Word - " + Analytics.Analytics.EventAction.Clicked, 1);
                                    checkIt.StartGuidedWindow((IntPtr)(long)targetWindow, this);
                                    break;
                                }
                                // When CheckIt cannot work directly in this Word window it needs
                                // selected text: an empty or whitespace-only selection gives a
                                // modal message and no start, otherwise the selection is passed to
                                // Start.
                                if (!checkIt.IsAvailable((IntPtr)(long)targetWindow)) {
                                    string checkItSelection = _hClass.GetSelectionText(false);
                                    if (string.IsNullOrEmpty(checkItSelection.Trim())) {
                                        new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                            MessageText = CommonControls.Resources.Instance.GetLocalizedValue("CheckItSelectText"),
                                            WindowTitle = _settings.ApplicationTitle
                                        }.ShowDialog();
                                        return;
                                    }
                                    checkIt.Start((IntPtr)(long)targetWindow, this, checkItSelection);
                                    return;
                                }
                                // When CheckIt is available in the document, a non-blank selection
                                // opens the guided window and a blank one starts checking without
                                // passing any text.
                                if (!string.IsNullOrEmpty(_hClass.GetSelectionText(false).Trim())) {
                                    checkIt.StartGuidedWindow((IntPtr)(long)targetWindow, this);
                                    break;
                                }
                                checkIt.Start((IntPtr)(long)targetWindow, this);
                                break;
                            }
                            // Outside Word the text comes from the engine's CheckIt-specific
                            // selection call; an empty or null result shows a modal message
                            // instead of starting.
                            string checkItText = _hClass.GetCheckItSelectionText(false);
                            if (string.IsNullOrEmpty(checkItText)) {
                                new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                    MessageText = CommonControls.Resources.Instance.GetLocalizedValue("CheckItSelectText"),
                                    WindowTitle = _settings.ApplicationTitle
                                }.ShowDialog();
                                return;
                            }
                            checkIt.Start((IntPtr)(long)targetWindow, this, checkItText);
                            return;
                        }
                        // This spelling window path is reached only when ShowCheckIt is off.
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }
                        _hClass.SetTargetWindow();
                        _hClass.ReSynchronise();
                        // The spelling view model is made once and its window's Closing handler
                        // hooked once; later clicks reuse it and only call InitialiseSpelling
                        // again.
                        if (spellingViewModel == null) {
                            spellingViewModel = SpellingFactory.CreateSpellingViewModelInstance(this);
                            spellingViewModel.Window.Closing += SpellingWindow_Closing;
                        }
                        AnalyticsCapture.SendSpellCheckTurnedOnEvent();
                        // The window is shown and the Spell button toggled on only when
                        // initialisation reports success; on failure the steps below still run
                        // against the existing window object.
                        if (spellingViewModel.InitialiseSpelling()) {
                            spellingViewModel.Window.ShowWindow();
                            _toolbar.ChangeButtonToggleState(true, "Spell", true);
                        }
                        // Pending messages are processed so the window can get a native handle
                        // before WindowInteropHelper reads it; a zero handle skips forcing the
                        // window to the foreground.
                        Application.DoEvents();
                        ImageUtilities spellingImageUtils = new ImageUtilities();
                        WindowInteropHelper spellingWindowHelper = new WindowInteropHelper(spellingViewModel.Window);
                        if (spellingWindowHelper.Handle != IntPtr.Zero) {
                            spellingImageUtils.ForceForegroundWindow(spellingWindowHelper.Handle);
                        }
                        _hClass.SelectHTMLTextArea();
                        break;
                    case "Summary":
                    case "StudyAutoSumm":
                        // Summarising needs input: Other window types must have a selection, and a
                        // Word document that IsWordDocTooLarge(false) reports as too large is
                        // refused; both show a modal message and return.
                        if (_hClass.WindowType == HighlightingEngine.WindowTypes.Other && !_hClass.IsAnyTextSelected()) {
                            new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                MessageText = "Please select some text in order to do a summarize.",
                                WindowTitle = _settings.ApplicationTitle
                            }.ShowDialog();
                            return;
                        }
                        if (_hClass.WindowType == HighlightingEngine.WindowTypes.MSWord && _hClass.IsWordDocTooLarge(false)) {
                            new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                MessageText = "This document is too large to summarize. Please choose a selection of text within this large document to summarize instead.",
                                WindowTitle = _settings.ApplicationTitle
                            }.ShowDialog();
                            return;
                        }
                        // The summary dialog is modal, so this click does not return until the
                        // user closes it.
                        StudyAutoSumm summary = new StudyAutoSumm();
                        summary.ShowDialog();
                        break;
                    case "Play":
                        // The Play event is sent first, so it is recorded even when the FireFox
                        // branch below leaves before speech starts.
                        SpeechAnalytics.SendPlayButtonClickEvent(SpeechHookListener.Instance.SpeechManager);
                        // In FireFox windows the browser extension is checked before reading.
                        // _blnExtensionFound keeps a positive result, so the file search below
                        // runs on each Play only until it succeeds once.
                        if (_hClass.WindowType == HighlightingEngine.WindowTypes.FireFox)
                        {
                            _hClass.UserPath = _settings.CurrentPath.UserPath;
                            string prevInstallPath = FindPreviousInstall();
                            string mozPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                            string profilesFile = mozPath + @"\mozilla\firefox\profiles.ini";
                            if (!_blnExtensionFound)
                            {
                                RegistryKey rkey = Registry.LocalMachine;
                                bool blnUseXpi = false;
                                if (rkey != null)
                                {
                                    object verNum = null;
                                    rkey = rkey.OpenSubKey("SOFTWARE\\Mozilla\\Mozilla Firefox");
                                    if (rkey != null)
                                    {
                                        verNum = rkey.GetValue("CurrentVersion");
                                        if (verNum.ToString() != "")
                                        {
                                            if (verNum.ToString().IndexOf(".", 0) != -1)
                                            {
                                                if (blnUseXpi == true) {
                                                    new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                                        MessageText = CommonControls.Resources.Instance.GetLocalizedValue("SettingsUpgradeFirefox"),
                                                        WindowTitle = _settings.ApplicationTitle
                                                    }.ShowDialog();

                                                    return;
                                                }
                                            }
                                        }
                                    }
                                }
                                // The profile folder comes from Profile0's Path entry in the
                                // browser's profiles.ini. The last installed extension date comes
                                // from XPIFileDate in FFInstall.ini under the user path, or from
                                // the same file under the previous install folder when the first
                                // gives nothing and a previous install path exists.
                                if (File.Exists(profilesFile))
                                {
                                    StringBuilder strPath = new StringBuilder(255);
                                    StringBuilder xpiFileDate = new StringBuilder(255);
                                    GetPrivateProfileString("Profile0", "Path", "", strPath, 255, profilesFile);
                                    GetPrivateProfileString("Install", "XPIFileDate", "", xpiFileDate, 255, _settings.CurrentPath.UserPath + @"\FFInstall.ini");
                                    if (xpiFileDate.ToString() == "" && prevInstallPath != "")
                                    {
                                        GetPrivateProfileString("Install", "XPIFileDate", "", xpiFileDate, 255, prevInstallPath + @"\FFInstall.ini");
                                    }
                                    // The profile path may use forward slashes; they become
                                    // backslashes before being joined into file paths.
                                    strPath = strPath.Replace("/", "\\");
                                    // Any one of three extension file layouts inside the profile's
                                    // extensions folder counts as found; the names are checked as
                                    // fixed strings.
                                    if (File.Exists(mozPath + @"\mozilla\firefox\" + strPath + @"\extensions\{F0433533-39E0-4f36-AC6A-24D996683645}\content\thhighlighter.js"))
                                    {
                                        _blnExtensionFound = true;
                                    }
                                    else if (File.Exists(mozPath + @"\mozilla\firefox\" + strPath + @"\extensions\{F0433533-39E0-4f36-AC6A-24D996683645}.xpi"))
                                    {
                                        _blnExtensionFound = true;
                                    }
                                    else if (File.Exists(mozPath + @"\mozilla\firefox\" + strPath + @"\extensions\68f7746d-e5ad-4398-889a-75f0a6ceb7c3@jalnetro.com.xpi"))
                                    {
                                        _blnExtensionFound = true;
                                    }
                                    // A stored date is compared with the last write time of the
                                    // bundled extension file. That time is passed through ToString
                                    // and Parse, the same text form written at install, so both
                                    // sides have equal precision; any difference marks an update.
                                    // A stored text that is not a date makes Parse throw into the
                                    // outer catch.
                                    if (xpiFileDate.ToString() != "")
                                    {
                                        DateTime settingsFileDate = DateTime.Parse(xpiFileDate.ToString());
                                        DateTime updateFileDate = System.IO.File.GetLastWriteTimeUtc(Licence.ApplicationPath + @"\FireFoxHighlighter.xpi");
                                        updateFileDate = DateTime.Parse(updateFileDate.ToString());
                                        if (settingsFileDate != updateFileDate)
                                        {
                                            _blnUpdateFound = true;
                                        }
                                    }
                                }
                            }
                            // The update flag stays set across clicks until the user accepts;
                            // answering No leaves it set, so the question returns on the next
                            // Play.
                            if (_blnUpdateFound == true)
                            {
                                if (MessageBox.Show("An updated plugin enabling Read&Write to read and highlight inside Firefox has been found. Do you wish to install the plugin?", ApplicationSettings.Instance.ApplicationTitle, MessageBoxButtons.YesNo) == DialogResult.Yes)
                                {
                                    // On Yes, the browser path from GetFireFoxPath is started with
                                    // the quoted extension file path as its only argument.
                                    var proc = new System.Diagnostics.Process
                                    {
                                        StartInfo = {
                                                        FileName = GetFireFoxPath(),
                                                        Arguments = "\"" + Licence.ApplicationPath + @"\FireFoxHighlighter.xpi" + "\""
                                                        }
                                    };
                                    proc.Start();
                                    // The extension file's write time is stored in both ini files
                                    // in the ToString form the comparison above reads back. The
                                    // flag is then cleared and the switch exits, so speech does
                                    // not start on this click.
                                    DateTime insDate = System.IO.File.GetLastWriteTimeUtc(Licence.ApplicationPath + @"\FireFoxHighlighter.xpi");
                                    string insDateStr = insDate.ToString();
                                    WritePrivateProfileString("Install", "XPIFileDate", insDateStr, _settings.CurrentPath.UserPath + @"\FFInstall.ini");
                                    if (prevInstallPath != "")
                                    {
                                        WritePrivateProfileString("Install", "XPIFileDate", insDateStr, prevInstallPath + @"\FFInstall.ini");
                                    }
                                    _blnUpdateFound = false;
                                    break;
                                }
                            }
                        }
                        if (checkIt != null) {
                            var check = checkIt.Mode;
                        }
                        // An outside window becomes the reading target. When the app's own window
                        // is the target and it is the dictionary window, the mini dictionary is
                        // disabled and hidden while reading starts.
                        if ((_hClass.InternalWindow == false))
                        {
                            _hClass.SetTargetWindow();
                        }
                        else
                        {
                            if (dictionaryViewModel != null)
                            {
                                if ((_hClass.WpfInternalWindowObject == dictionaryViewModel.Window))
                                {
                                    _miniDictionary.Enabled = false;
                                    _miniDictionary.Hide();
                                }
                            }
                        }
                        // The selection type saved in speech settings is cast straight to the
                        // engine's enum, so both must keep the same numeric values; Pause, Stop,
                        // Rewind and Forward do the same before their speech call.
                        _hClass.SelectType = (HighlightingEngine.SelectionType) _settings.Speech.SelectionType;
                        _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StartSpeech);
                        // The mini dictionary is re-enabled after speech starts whenever it
                        // exists, whether or not it was disabled above.
                        if ((_miniDictionary != null))
                        {
                            _miniDictionary.Enabled = true;
                        }

                        break;
                    // Close is accepted here and does nothing.
                    case "Close":
                        break;
                    case "Help":
                        // Help opens Manual.pdf from the licence file folder when it exists;
                        // otherwise the support web page is opened and the case ends.
                        string strFile = "";
                        string licFolder = Activation.GetInstance().GetLicFileFolder();
                        if (System.IO.File.Exists(licFolder + @"\Manual.pdf"))
                        {
                            strFile = licFolder + @"\Manual.pdf";
                        }
                        else
                        {
                            FileUtilities.LaunchHTMLPage("http://support.example/index.php?sid=284126&lang=en&action=show&cat=1");
                            break;
                        }
                        Licence licence = Licence.GetInstance();
                        string batfile = "";
                        string pdffile = "";
                        bool blnFormat = false;
                        // The viewer executable name depends on the OS version; Vista uses the
                        // name with 8 in it.
                        string VirtualPDFViewer = @"VirtualPDFViewer.exe";
                        if (licence.GetOSVersion() == Licence.OSVersion.Vista)
                        {
                            VirtualPDFViewer = @"VirtualPDFViewer8.exe";
                        }
                        Activation.GetAdminFolder();
                        // IsAdobeInstalled returns text, and only the exact string "true" counts.
                        // The manual is opened when that holds or the OS is Vista; otherwise the
                        // modal message below asks the user to set up a PDF reader.
                        string adobeInstalled = IsAdobeInstalled();
                        if ((licence.GetOSVersion() == Licence.OSVersion.Vista) || adobeInstalled == "true")
                        {
                            _licence = Licence.GetInstance();
                            // Without PDF Aloud and with the bundled viewer present in the startup
                            // folder, the viewer is started with the manual path, prefixed by
                            // "abc-" and wrapped in quotes, as its argument. With no viewer,
                            // blnFormat marks that the handler registered for .pdf has to be
                            // found.
                            if ((IsPdfAloudInstalled() != true))
                            {
                                if (File.Exists(Application.StartupPath + "\\" + VirtualPDFViewer))
                                {
                                    if ((_licence.Enterprise && Activation.IsRemoteUser() != true)) {
                                        batfile = strFile;
                                    } else {
                                        batfile = strFile;
                                    }
                                    batfile = "\"abc-" + batfile + "\"";
                                    pdffile = Application.StartupPath + "\\" + VirtualPDFViewer;
                                } else if (licence.GetOSVersion() == Licence.OSVersion.Vista && File.Exists(Application.StartupPath + "\\" + VirtualPDFViewer)) {
                                    if ((_licence.Enterprise && Activation.IsRemoteUser() != true))
                                    {
                                        batfile = strFile;
                                    } else {
                                        batfile = strFile;
                                    }
                                    batfile = "\"abc-" + batfile + "\"";
                                    pdffile = Application.StartupPath + "\\" + VirtualPDFViewer;
                                } else {
                                    blnFormat = true;
                                    if ((_licence.Enterprise && Activation.IsRemoteUser() != true)) {
                                        pdffile = strFile;
                                    } else {
                                        pdffile = strFile;
                                    }
                                }
                            } else {
                                // With PDF Aloud installed, the manual path itself is started
                                // through the shell, so whatever handles .pdf opens it.
                                if ((_licence.Enterprise && Activation.IsRemoteUser() != true))
                                {
                                    pdffile = strFile;
                                }
                                else
                                {
                                    pdffile = strFile;
                                }
                            }
                            // The .pdf key's default value names the file type, whose
                            // Shell\Open\Command default holds the command line. The manual
                            // becomes the argument and the command loses its last five characters,
                            // so a value ending in a quoted %1 placeholder of that length is cut
                            // back to the program part. Any exception, such as a missing key,
                            // leaves blnFormat true.
                            RegistryKey myPDFKey = Registry.ClassesRoot.OpenSubKey(".pdf");
                            try
                            {
                                if ((blnFormat == true))
                                {
                                    string pdfReader = myPDFKey.GetValue("").ToString();
                                    RegistryKey myCommandKey = Registry.ClassesRoot.OpenSubKey(pdfReader + "\\Shell\\Open\\Command");
                                    batfile = pdffile;
                                    pdffile = myCommandKey.GetValue("").ToString();
                                    pdffile = pdffile.Substring(0, pdffile.Length - 5);
                                    blnFormat = false;
                                }
                            } catch (Exception)
                            {
                            }
                            // Only when the first lookup failed is the fixed AcroExch.Document.7
                            // command key read the same way; if that fails too, pdffile is still
                            // the manual path and the shell opens it directly.
                            try
                            {
                                if ((blnFormat == true))
                                {
                                    RegistryKey myCommandKey = Registry.ClassesRoot.OpenSubKey("AcroExch.Document.7\\Shell\\Open\\Command");
                                    batfile = pdffile;
                                    pdffile = myCommandKey.GetValue("").ToString();
                                    pdffile = pdffile.Substring(0, pdffile.Length - 5);
                                }
                            } catch (Exception)
                            {
                            }
                            System.Diagnostics.Trace.WriteLine("sFileName " + pdffile);
                            var pdfProc = new System.Diagnostics.Process
                            {
                                StartInfo = {
                                                FileName = pdffile,
                                                Arguments = batfile,
                                                UseShellExecute = true
                                            }
                            };
                            // UseShellExecute lets pdffile be either an executable taking the
                            // manual as argument or the manual file itself.
                            pdfProc.Start();
                            break;
                        }
                        new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                            MessageText = "Please setup Adobe Acrobat or Reader as the default application for opening .pdf files in order to use PDF Aloud.",
                            WindowTitle = _settings.ApplicationTitle
                        }.ShowDialog();
                        break;
                    case "Pause":
                        // When a protected book is open in the Daisy driver and it has a player,
                        // the pause goes to that player and the highlighting engine is not
                        // touched; otherwise the engine pauses its speech.
                        SpeechAnalytics.SendPauseButtonClickEvent();
                        if ((_daisyDriver != null && _daisyDriver.MainDlg != null))
                        {
                            if (_daisyDriver.MainDlg.ProtectedBook == true)
                            {
                                if ((_daisyDriver.MainDlg.DPlayer != null))
                                {
                                    _daisyDriver.MainDlg.DPlayer.Pause();
                                    break;
                                }
                            }
                        }
                        _hClass.SelectType = (HighlightingEngine.SelectionType) _settings.Speech.SelectionType;
                        _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.PauseSpeech);
                        break;
                    case "Stop":
                        SpeechAnalytics.SendStopButtonClickEvent();
                        // Stop follows the same routing as Pause: a protected Daisy book's player
                        // is stopped instead of the engine.
                        if ((_daisyDriver != null && _daisyDriver.MainDlg != null))
                        {
                            if (_daisyDriver.MainDlg.ProtectedBook == true)
                            {
                                if ((_daisyDriver.MainDlg.DPlayer != null))
                                {
                                    _daisyDriver.MainDlg.DPlayer.Stop();
                                    break;
                                }
                            }
                        }
                        _hClass.SelectType = (HighlightingEngine.SelectionType) _settings.Speech.SelectionType;
                        _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        // After speech stops, highlights are removed only for InternetExplorer
                        // windows.
                        if ((_hClass.WindowType == HighlightingEngine.WindowTypes.InternetExplorer))
                        {
                            _hClass.RemoveAllHighlights();
                        }
                        break;
                    case "Show":
                    case "ShowHomophones":
                    case "ShowHideHomophones":
                        // Show and hide homophones is a toggle kept in _showHidehomophonesOpen;
                        // the check-started event is sent only when turning it on.
                        if (!_showHidehomophonesOpen)
                        {
                            AnalyticsCapture.SendHomophonesCheckStartedEvent();
                        }

                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }

                        // The toggle works only in MSWord windows; other types return after speech
                        // is stopped, with the toggle unchanged.
                        if ((_hClass.WindowType != HighlightingEngine.WindowTypes.MSWord))
                        {
                            return;
                        }

                        // The configured colour is converted through the BackColors enum and then
                        // cast to the font colour enum, so the two enums must share numeric
                        // values.
                        _hClass.HomophoneFontColor = (HighlightingEngine.HomophoneFontColorType) ConvertToEnum(typeof(HighlightingEngine.BackColors), ApplicationSettings.Instance.Homophones.HighlightColour);
                        string selText = _hClass.GetSelectionText(false);
                        // A document that IsWordDocTooLarge(true) reports as too large ends the
                        // click before any search.
                        if (_hClass.IsWordDocTooLarge(true))
                        {
                            return;
                        }
                        // An empty selection means the whole current document is searched;
                        // otherwise only the selected text.
                        string homophoneText = "";
                        if ((selText == ""))
                        {
                            homophoneText = _hClass.GetCurrentDocText();
                        }
                        else
                        {
                            homophoneText = selText;
                        }

                        // The homophone list is loaded on first use and then shared with the
                        // Sounds Like case.
                        if (_homophones == null)
                        {
                            InitialiseHomophones();
                        }
                        // The same search result drives both highlighting and unhighlighting, so
                        // turning off works on the homophones found in the current text.
                        System.Collections.SortedList homophonesCurrPage = _homophones.GetHomophonesInString(homophoneText);
                        if (!_showHidehomophonesOpen)
                        {
                            _hClass.HighlightHomophones(homophonesCurrPage);
                            _toolbar.ChangeButtonToggleState(true, "ShowHideHomophones", true);
                            _showHidehomophonesOpen = true;
                        }
                        else
                        {
                            _hClass.UnHighlightHomophones(homophonesCurrPage);
                            _toolbar.ChangeButtonToggleState(false, "ShowHideHomophones", true);
                            _showHidehomophonesOpen = false;
                        }
                        break;
                    // These tags are accepted and do nothing.
                    case "Hide":
                    case "HideHomophones":
                    case "Edit Homophones...":
                        break;
                    case "DisplayHomophones":
                    case "Homophones":
                    case "Sounds Like":
                        // Sounds Like highlights homophones and opens the homophones window.
                        // _homophonesDialogOpen is cleared on each early exit and set only when
                        // the end of the case is reached.
                        AnalyticsCapture.SendHomophonesCheckStartedEvent();

                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }
                        _hClass.HomophoneFontColor = (HighlightingEngine.HomophoneFontColorType) ConvertToEnum(typeof(HighlightingEngine.BackColors), _settings.Homophones.HighlightColour);
                        // A too-large Word document stops here. EdgeApp windows skip searching and
                        // highlighting and go straight to the window step below.
                        if ((_hClass.WindowType == HighlightingEngine.WindowTypes.MSWord && _hClass.IsWordDocTooLarge(true)))
                        {
                            _homophonesDialogOpen = false;
                            return;
                        }
                        else if (_hClass.WindowType != HighlightingEngine.WindowTypes.EdgeApp)
                        {
                            string selectedHomophoneText = "";
                            selectedHomophoneText = _hClass.GetSelectionText(false);
                            if (_homophones == null)
                            {
                                InitialiseHomophones();
                            }
                            // An existing homophones window means it is already open, so the click
                            // returns without highlighting again or changing the open flag.
                            if (!(mainWindow == null))
                            {
                                return;
                            }
                            // With a selection, only its homophones are highlighted and finding
                            // none ends the click. Without one, the document is moved to its
                            // start, the whole text is searched, and empty text or no matches end
                            // the click before any window opens.
                            if ((selectedHomophoneText != ""))
                            {
                                System.Collections.SortedList sLoaded = _homophones.GetHomophonesInString(selectedHomophoneText);
                                if ( sLoaded.Count == 0) {
                                    _homophonesDialogOpen = false;
                                    return;
                                } else {
                                    _hClass.HighlightHomophones(sLoaded);
                                }
                            }
                            else
                            {
                                _hClass.GotoStartOfDocument();
                                string docText = "";
                                System.Collections.SortedList sLoaded = new System.Collections.SortedList();
                                docText = _hClass.GetCurrentDocText();
                                if (docText == string.Empty) {
                                    _homophonesDialogOpen = false;
                                    return;
                                }
                                sLoaded = _homophones.GetHomophonesInString(docText);
                                if (sLoaded.Count == 0) {
                                    _homophonesDialogOpen = false;
                                    return;
                                }
                                _hClass.HighlightHomophones(sLoaded, false, false);
                            }
                        }
                        // The window is created once, the Homophones button toggled on and its
                        // Closing handler hooked; the HTML text area selection then runs on every
                        // click that reaches here.
                        if (mainWindow == null)
                        {
                            mainWindow = new WindowsFormsWrapper.MainWindow();
                            _toolbar.ChangeButtonToggleState(true, "Homophones", true);
                            mainWindow.Closing += MainWindow_Closing;
                        }
                        _hClass.SelectHTMLTextArea();
                        _homophonesDialogOpen = true;
                        break;
                    case "Calculator":
                        // The calculator opens only when no other tool dialog is on screen;
                        // DoEvents lets the target window change settle before that check.
                        if ( _settings.Speech.ScreenReadingEnabled == false) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }
                        _hClass.SetTargetWindow();
                        Application.DoEvents();
                        if (DialogsOnScreen()) {
                            return;
                        }

                        // The calculator component is set up if needed and Secure is called with
                        // the key string before anything else. Every setting is then pushed
                        // through one reused string variable, because each setter takes its
                        // argument by reference.
                        InitialiseCalculators();
                        string calculatorKey = "CALCULATOR_LICENSE_KEY";
                        _calculators2.Secure(ref calculatorKey);
                        string _comIconSetPath = Application.StartupPath + "\\iconsets\\" + _settings.AppBar.ToolbarIconSet + "\\calculator24.ico";
                        string calculatorSetting = _settings.ApplicationTitle;
                        _calculators2.setIconSetPath(ref _comIconSetPath);
                        _calculators2.setProductName(ref calculatorSetting);
                        calculatorSetting = Application.StartupPath;
                        _calculators2.setStartWavPath(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SciAudibleClick;
                        _calculators2.setSciAudibleClick(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SciBackColor;
                        _calculators2.setSciBackColor(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SciForeColor;
                        _calculators2.setSciForeColor(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SciFunctionColor;
                        _calculators2.setSciFunctionColor(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SciHeight;
                        _calculators2.setSciHeight(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SciNumberColor;
                        _calculators2.setSciNumberColor(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SciNumberSystem;
                        _calculators2.setSciNumberSystem(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SciOperatorColor;
                        _calculators2.setSciOperatorColor(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SciShowAudit;
                        _calculators2.setSciShowAudit(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SciSpeechClick;
                        _calculators2.setSciSpeechClick(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SciSpeechMouse;
                        _calculators2.setSciSpeechMouse(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SciTrigType;
                        _calculators2.setSciTrigType(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SciWidth;
                        // The scientific width has a floor: a stored "5000" is raised to "8985",
                        // while "9200" passes unchanged. Text that is not an integer makes
                        // int.Parse throw and the click ends in the outer catch.
                        if (int.Parse(calculatorSetting) < 8985)
                        {
                            calculatorSetting = "8985";
                        }
                        _calculators2.setSciWidth(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SmpAudibleClick;
                        _calculators2.setSmpAudibleClick(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SmpBackColor;
                        _calculators2.setSmpBackColor(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SmpDecimalPlaces;
                        _calculators2.setSmpDecimalPlaces(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SmpFontBold;
                        _calculators2.setSmpFontBold(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SmpFontItalic;
                        _calculators2.setSmpFontItalic(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SmpFontName;
                        _calculators2.setSmpFontName(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SmpFontSize;
                        _calculators2.setSmpFontSize(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SmpForeColor;
                        _calculators2.setSmpForeColor(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SmpNumberColor;
                        _calculators2.setSmpNumberColor(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SmpOperatorColor;
                        _calculators2.setSmpOperatorColor(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SmpShowAudit;
                        _calculators2.setSmpShowAudit(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SmpSize;
                        _calculators2.setSmpSize(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SmpSpeechClick;
                        _calculators2.setSmpSpeechClick(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SmpSpeechConfirm;
                        _calculators2.setSmpSpeechConfirm(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SmpSpeechMouse;
                        _calculators2.setSmpSpeechMouse(ref calculatorSetting);
                        calculatorSetting = _settings.Calculator.SmpWidth;
                        _calculators2.setSmpWidth(ref calculatorSetting);

                        // Mobile licences keep calculator user data in the temp folder; others use
                        // the user settings path.
                        if (!_licence.Mobile) {
                            calculatorSetting = _settings.CurrentPath.UserPath;
                        } else {
                            calculatorSetting = System.IO.Path.GetTempPath();
                        }

                        // One trailing backslash is removed, so "C:\Data\" becomes "C:\Data". An
                        // empty path makes Substring throw, ending the click in the outer catch.
                        if (calculatorSetting.Substring(calculatorSetting.Length - 1, 1) == "\\")
                        {
                            calculatorSetting = calculatorSetting.Substring(0, calculatorSetting.Length - 1);
                        }

                        _calculators2.setUserDataPath(ref calculatorSetting);

                        // The selection is handed to the calculator, and the target window handle
                        // is saved in focusHwndPreExe before the calculator takes focus.
                        string selectedText = _hClass.GetSelectionText(false);
                        ImageUtilities imageUitls = new ImageUtilities();
                        focusHwndPreExe = _hClass.getTargetWindowHandle;
                        // The scientific calculator is preceded by forcing the app bar to the
                        // foreground; only the simple calculator sets _calculatorDialogOpen.
                        if (_settings.Calculator.UseScientific)
                        {
                            imageUitls.ForceForegroundWindow(_appbar.Handle);
                            _calculators2.ShowSciCalc(ref selectedText);
                        }
                        else
                        {
                            _calculators2.ShowSimpCalc(ref selectedText);
                            _calculatorDialogOpen = true;
                        }
                        // With blnAppActive false, this block runs only on Vista, where
                        // blnRemoveMinButtons is true. The bits in nStyle are cleared from the
                        // style of the window found by class and title, and SetWindowPos with
                        // FRAMECHANGED redraws the frame without moving, sizing or reordering it.
                        bool blnAppActive = false;
                        if (_licence.GetOSVersion() == Licence.OSVersion.Vista || blnAppActive == true)
                        {
                            Application.DoEvents();
                            bool blnRemoveMinButtons = false;
                            if (_licence.GetOSVersion() != Licence.OSVersion.Vista)
                            {
                                if (File.Exists(_settings.CurrentPath.AdminPath + @"\Dictionary.ini"))
                                {
                                    StringBuilder strFlag = new StringBuilder(255);
                                    GetPrivateProfileString("Dictionary", "UseMinButtons", "", strFlag, 255, _settings.CurrentPath.AdminPath + @"\Dictionary.ini");
                                    if (strFlag.ToString().ToLower() == "false")
                                    {
                                        blnRemoveMinButtons = true;
                                    }
                                    else
                                    {
                                        blnRemoveMinButtons = false;
                                    }
                                }
                            }
                            else
                            {
                                blnRemoveMinButtons = true;
                            }
                            if (blnRemoveMinButtons)
                            {
                                IntPtr hWnd = IntPtr.Zero;
                                int windowStyle = 1;
                                int nStyle = 131072;
                                hWnd = ImageUtilities.FindWindow("ThunderRT6FormDC", "Standard Calculator");
                                if (hWnd != IntPtr.Zero)
                                {
                                    windowStyle = GetWindowLong(hWnd, GWL_STYLE);
                                    windowStyle &= ~nStyle;
                                    SetWindowLong(hWnd, GWL_STYLE, windowStyle);
                                    SetWindowPos(hWnd, IntPtr.Zero, 0, 0, 0, 0, (uint)(SetWindowPosFlags.SWP_NOSIZE | SetWindowPosFlags.SWP_NOMOVE | SetWindowPosFlags.SWP_NOZORDER | SetWindowPosFlags.SWP_FRAMECHANGED));
                                }
                            }
                        }
                        // Whichever calculator window exists is found by class and title, the
                        // standard one first, forced to the foreground, and the result code
                        // traced.
                        IntPtr hActiveWnd = ImageUtilities.FindWindow("ThunderRT6FormDC", "Standard Calculator");
                        if (hActiveWnd == IntPtr.Zero)
                        {
                            hActiveWnd = ImageUtilities.FindWindow("ThunderRT6FormDC", "Scientific Calculator");
                        }
                        if (hActiveWnd != IntPtr.Zero)
                        {
                            Trace.WriteLine("Calculators try to force foreground window");
                            int hr = imageUitls.ForceForegroundWindow(hActiveWnd);
                            Trace.WriteLine("Calculators force foreground window success: " + hr.ToString());
                        }
                        break;
                    case "EvaluateInDocument":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }
                        InitialiseCalculators();
                        // Evaluating in place needs a selection. Carriage returns are removed and
                        // a non-empty result is written back as expression, "=" and result, so if
                        // Evaluate gives "5" for "2+3" the selection becomes "2+3=5"; an empty
                        // selection or result changes nothing.
                        string expression = _hClass.GetSelectionText(false);
                        if (expression != string.Empty)
                        {
                            expression = expression.Replace("\r", string.Empty);
                            string evaluateKey = "CALCULATOR_LICENSE_KEY";
                            _calculators2.Secure(ref evaluateKey);
                            string result = _calculators2.Evaluate(ref expression);
                            if (result != string.Empty)
                            {
                                _hClass.SetSelectionText(expression + "=" + result);
                            }
                        }
                        break;
                    case "Dictionary":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }
                        // Dictionary type 2 runs the fact finder on the named site instead of a
                        // dictionary. DefaultSearch is saved and restored around DoFactFind, so
                        // any change that call makes to it is undone.
                        if ((_settings.Dictionary.DictionaryType == 2))
                        {
                            //Google Dictionary
                            _storage.LoadFactFinderSites();
                            string _default = _settings.FactFinder.DefaultSearch;
                            DoFactFind("Google Dictionary");
                            _settings.FactFinder.DefaultSearch = _default;
                            break;
                        }
                        // Where the service bridge handles dictionaries for the app-bar language,
                        // the request goes to that process and the local dictionary below is not
                        // used on this click, even when the bridge fails.
                        if (ServiceBridge.Logic.FeatureChecker.UseServiceBridgeFeatureForLocale(ServiceBridge.Feature.Dictionary, ApplicationSettings.Instance.AppBar.Language))
                        {
                            try
                            {
                                string action = ServiceBridge.Logic.ServiceBridgeActions.dictionaryWindow;
                                Process[] pro = ServiceBridge.Logic.StartServiceBridge(null);
                                // The request carries dictionaryText when given, otherwise the
                                // word from DictionaryGetWord.
                                string request = ServiceBridge.Logic.CreateJSonRequestMessageString((dictionaryText == "") ? DictionaryGetWord() : dictionaryText, action);
                                // The first bridge process whose main window title equals the
                                // bridge dictionary title is brought forward, and it is sent the
                                // request only when dictionaryText was given. With no such window,
                                // the engine starts watching the selected word, the request is
                                // sent and the opened event recorded. An empty process array does
                                // nothing.
                                if (pro.Count() != 0)
                                {
                                    IntPtr ptr = new IntPtr();
                                    bool foundWindow = false;
                                    for (int i = 0; i < pro.Count(); i++)
                                    {
                                        if (pro[i].MainWindowTitle == ApplicationSettings.Instance.GetServiceBridgeDictionaryWindowTitle())
                                        {
                                            ptr = pro[i].MainWindowHandle;
                                            foundWindow = true;
                                            break;
                                        }
                                    }
                                    if (foundWindow)
                                    {
                                        SetForegroundWindow(ptr);
                                        if (dictionaryText != "")
                                        {
                                            ServiceBridge.Logic.ServiceBridgeMsg(request, false);
                                        }
                                    }
                                    else
                                    {
                                        _hClass.MonitorForSelectedWord();
                                        ServiceBridge.Logic.ServiceBridgeMsg(request, false);
                                        AnalyticsCapture.SendDictionaryOpenedEvent();
                                    }
                                }
                                break;
                            }
                            catch (Exception e)
                            {
                                // A bridge failure is traced and the click ends; there is no fall
                                // back to the local dictionary.
                                Trace.WriteLine("Error in method: " + e.ToString());
                                break;
                            }
                        }
                        // The local dictionary view model is created once, after fact-finder sites
                        // are loaded, with ReplaceText and RunFactFinder hooked; every click then
                        // searches the current word, shows the window and toggles the button on.
                        bool blnFirstLoad = false;
                        InitialiseDictionary();
                        if ((dictionaryViewModel == null))
                        {
                            _storage.LoadFactFinderSites();
                            dictionaryViewModel = DictionaryFactory.CreateDictionaryViewModelInstance(_dictionary, new Dictionary_Application_Layer.PictureDictionary());
                            dictionaryViewModel.ReplaceText += dictionaryForm_ReplaceText;
                            dictionaryViewModel.RunFactFinder += frmTextEntry_RunFactFinder;
                            blnFirstLoad =  true;
                            AnalyticsCapture.SendDictionaryOpenedEvent();
                        }
                        string textToSearch = DictionaryGetWord();
                        dictionaryViewModel.SearchForWord(textToSearch);
                        dictionaryViewModel.Window.ShowWindow();
                        _toolbar.ChangeButtonToggleState(true, "Dictionary", true);

                        // Window events and the popup dictionary toggle are set only on the first
                        // load, so repeat clicks do not add handlers twice.
                        if ((blnFirstLoad == true))
                        {
                            dictionaryViewModel.Window.Loaded += DictionaryWindow_Loaded;
                            dictionaryViewModel.Window.Closing += Dictionary_Closing;
                            dictionaryViewModel.Window.Activated += Dictionary_Activated;
                            TogglePopupDictionaryState();
                        }
                        break;
                    case "BookShareLogin":
                        // The login page is started as a process whose query string holds the
                        // serial number from the register ini and the remote-user flag.
                        Process process = new Process();
                        string bookShareSerial = Activation.GetInstance().GetSerialNumberFromRegisterINI();
                        process.StartInfo.FileName = "http://apps.example/Apps/?SerialNumber=" + bookShareSerial + "&AppName=BookShareLogin&IsRemote=" + Activation.IsRemoteUser();
                        process.Start();
                        break;
                    case "ChangeDictAdvanced":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }
                        // The mode changes only while the dictionary dialog is open and in the
                        // other mode; the last looked-up word is then searched again so the open
                        // window shows results in the new mode.
                        if (DictionaryDialogOpen() && _dictionary.CurrentMode == Dictionary.AvailableSearchModes.BasicMode) {
                            _dictionary.CurrentMode = Dictionary.AvailableSearchModes.AdvancedMode;
                            dictionaryViewModel.SearchForWord(_lastDictText);
                        }
                        break;
                    case "ChangeDictBasic":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }
                        // Mirror of the advanced case: advanced switches to basic and the last
                        // word is searched again.
                        if (DictionaryDialogOpen() && _dictionary.CurrentMode == Dictionary.AvailableSearchModes.AdvancedMode) {
                            _dictionary.CurrentMode = Dictionary.AvailableSearchModes.BasicMode;
                            dictionaryViewModel.SearchForWord(_lastDictText);
                        }
                        break;
                    case "Vocabulary List":
                    case "VocabList":
                        AnalyticsCapture.SendVocabSelectedEvent();
                        // The vocabulary list needs Word; when WordInstalled is false the click
                        // ends, after the selection event was already sent.
                        if (!WordInstalled())
                        {
                            return;
                        }
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }
                        // A new vocabulary view model is made on every click, while Vocab is
                        // fetched with GetInstance; its VocabWindowShown flag stops a second list
                        // while one is already showing.
                        CreateDictionary();
                        vocabViewModel = VocabularyList.VocabFactory.CreateVocabViewModelInstance(_settings, _hClass, _dictionary, new Dictionary_Application_Layer.PictureDictionary());
                        vocabViewModel.Window.Closing += VocabWindow_Closing;

                        VocabularyList.Vocab vocab = VocabularyList.Vocab.GetInstance(_settings, _hClass, _dictionary, new Dictionary_Application_Layer.PictureDictionary(), CommonControls.Resources.Instance);
                        if ((vocab.VocabWindowShown == true)) {
                            return;
                        }

                        vocab.InitialiseProgressWindow();
                        vocab.GetVocabList();
                        // With VocabListWindow on, the list appears in the vocabulary window when
                        // DisplayVocabDialog allows. Otherwise it is built directly when details
                        // exist, zero details give a "no highlights" message, and null details do
                        // nothing.
                        if (_settings.Vocabulary.VocabListWindow) {
                            if (vocab.DisplayVocabDialog) {
                                vocab.VocabWindowShown = true;
                                vocabViewModel.Window.ShowWindow();
                            }
                        } else if (vocab.VocabularyDetails != null) {
                            if (vocab.VocabularyDetails.Count > 0) {
                                vocab.CreateVocabList();
                            } else {
                                new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                    MessageText = CommonControls.Resources.Instance.GetLocalizedValue("VocabNoHighlightsFound"),
                                    WindowTitle = _settings.ApplicationTitle
                                }.ShowDialog();
                                return;
                            }
                        }
                        break;
                    case "Voice Note":
                    case "VoiceNote":
                        // The Voice Note view model is built once; with the text-to-speech
                        // component setting on it shares the speech hook's SpeechManager,
                        // otherwise the other factory overload is used. Every click shows the
                        // window and toggles the button on.
                        if ((voiceNoteViewModel == null))
                        {
                            AnalyticsCapture.SendVoiceNoteSelectedEvent();
                            if (ApplicationSettings.Instance.UseTextToSpeechComponent) {
                                voiceNoteViewModel = VoiceNote.VoiceNoteFactory.CreateVoiceNoteViewModelInstance(ApplicationSettings.Instance, _SpeechHookListener.SpeechManager);
                            } else {
                                voiceNoteViewModel = VoiceNote.VoiceNoteFactory.CreateVoiceNoteViewModelInstance(ApplicationSettings.Instance);
                            }
                            voiceNoteViewModel.Window.Closing += VoiceNote_Window_Closing;
                        }
                        voiceNoteViewModel.Window.Show();
                        _toolbar.ChangeButtonToggleState(true, "VoiceNote", true);
                        break;
                    case "AudioMaker":
                    case "SpeechMaker":
                    case "Speech Maker":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }
                        // Audio text is the selection, or the word range at the cursor when the
                        // selection call returns nothing; with no selection at all it stays empty.
                        // It is assigned on every click, replacing text left from an earlier one.
                        string audioText = "";
                        if (_hClass.IsAnyTextSelected()) {
                            audioText = _hClass.GetSelectionText(false);
                            if (string.IsNullOrEmpty(audioText)) {
                                audioText = _hClass.GetCurrentRange(HighlightingEngine.SelectionType.byWordComparison, out var _);
                            }
                        }
                        // Built once with the same SpeechManager choice as Voice Note; the engaged
                        // event is sent only when the view model is created.
                        if (audioMakerViewModel == null)
                        {
                            if (ApplicationSettings.Instance.UseTextToSpeechComponent) {
                                audioMakerViewModel = AudioMaker.AudioMakerFactory.CreateAudioMakerViewModelInstance(ApplicationSettings.Instance, _SpeechHookListener.SpeechManager);
                            } else {
                                audioMakerViewModel = AudioMaker.AudioMakerFactory.CreateAudioMakerViewModelInstance(ApplicationSettings.Instance);
                            }
                            audioMakerViewModel.Window.Closing += AudioMakerWindow_Closing;
                            AnalyticsCapture.SendAudioMakerEngagedEvent();
                        }
                        audioMakerViewModel.AudioText = audioText;
                        audioMakerViewModel.Window.ShowWindow();
                        _toolbar.ChangeButtonToggleState(true, "AudioMaker", true);
                        break;
                    case "Screen Masking":
                    case "ScreenMasking":
                        // Screen masking is built once with its settings, this listener, a
                        // WindowsSystem, the WPF main window and the DPI ratio. A click while the
                        // mask is on stops it; otherwise masking starts and the target window is
                        // taken again.
                        if ((screenMasking == null))
                        {
                            screenMasking = new Jalnetro.ReadAndWrite.ScreenMasking.ScreenMasking(_settings.ScreenMasking, this, new WindowsSystem(), System.Windows.Application.Current.MainWindow, _dblDPIRatio);
                            screenMasking.Toggled += ScreenMasking_Toggled;
                            screenMasking.RequestOpenSettings += ScreenMasking_RequestOpenSettings;
                        }
                        if (screenMasking.IsMaskOn)
                        {
                            screenMasking.Stop();
                            break;
                        }

                        screenMasking.Start();
                        _hClass.SetTargetWindow();
                        break;
                    case "ImageDictionary":
                    case "Picture Dictionary":
                        bool blnLoadImageDict = false;
                        // The picture dictionary view model is built once, after the dictionary is
                        // initialised, and the opened event is sent only then.
                        if (pictureDictionaryViewModel == null)
                        {
                            InitialiseDictionary();
                            pictureDictionaryViewModel = DictionaryFactory.CreatePictureDictionaryViewModelInstance(new Dictionary_Application_Layer.PictureDictionary(), _dictionary, this);
                            blnLoadImageDict = true;
                            AnalyticsCapture.SendPictureDictionaryOpenedEvent();
                        }
                        // The search word is the selection, or the word at the cursor when the
                        // selection is empty; a null selection becomes an empty string. The empty
                        // test comes first, so null reaches only the second test.
                        string currentSelection = _hClass.GetSelectionText(false);
                        if (currentSelection == "")
                        {
                            currentSelection = _hClass.GetCurrentRange(HighlightingEngine.SelectionType.byWordComparison, out var _);
                        }
                        else if (currentSelection == null)
                        {
                            currentSelection = ("");
                        }

                        // Loaded and Closing are hooked only on creation; search, show, button
                        // toggle and popup state toggle run on every click.
                        if (blnLoadImageDict == true)
                        {
                            pictureDictionaryViewModel.Window.Loaded += PictureDictionaryWindow_Loaded;
                            pictureDictionaryViewModel.Window.Closing += PictureDictionaryWindow_Closing;
                        }
                        pictureDictionaryViewModel.SearchForWord(currentSelection);
                        pictureDictionaryViewModel.Window.ShowWindow();
                        _toolbar.ChangeButtonToggleState(true, "ImageDictionary", true);
                        TogglePopupDictionaryState();
                        break;
                    case "ImageDictionarySelection":
                        // Each image dictionary mode tag sets the form's mode only when the form
                        // exists and is in another mode; otherwise the tag does nothing.
                        if (m_imageDictionaryForm != null && m_imageDictionaryForm.DictionaryMode != ApplicationSettings.ImageDictionaryType.MouseModeActive) {
                            m_imageDictionaryForm.DictionaryMode = ApplicationSettings.ImageDictionaryType.MouseModeActive;
                        }
                        break;
                    case "ImageDictionaryClipboard":
                        if (m_imageDictionaryForm != null && m_imageDictionaryForm.DictionaryMode != ApplicationSettings.ImageDictionaryType.ClipboardMode) {
                            m_imageDictionaryForm.DictionaryMode = ApplicationSettings.ImageDictionaryType.ClipboardMode;
                        }
                        break;
                    case "ImageDictionaryMouse":
                        if (m_imageDictionaryForm != null && m_imageDictionaryForm.DictionaryMode != ApplicationSettings.ImageDictionaryType.ActiveMode) {
                            m_imageDictionaryForm.DictionaryMode = ApplicationSettings.ImageDictionaryType.ActiveMode;
                        }
                        break;
                    case "ResearchFolder":
                        // _canLoadPropertyController false means the user is logged on elsewhere;
                        // a non-modal message is shown and the research folder does not open.
                        if ((_canLoadPropertyController == false))
                        {
                            new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                MessageText = "This user is currently logged on to a different machine. The Research Folder cannot be run for the same user on two machines",
                                WindowTitle = _settings.ApplicationTitle
                            }.Show();
                            return;
                        }

                        // The research toolbar toggles on its view model field: the first click
                        // creates it, hooks its events, toggles the button on and shows it; a
                        // click while the field is set toggles the button off, closes the window
                        // and returns.
                        if ((researchToolbarViewModel == null))
                        {
                            AnalyticsCapture.SendResearchFolderOpenedEvent();
                            researchToolbarViewModel = ResearchWindowToolbar.ResearchFolder.CreateResearchFolderInstance(_settings);
                            researchToolbarViewModel.OpenScreenshotReaderEvent += ViewModel_OpenScreenshotReaderEvent;
                            researchToolbarViewModel.OpenResearchFolderEvent += ViewModel_OpenResearchFolderEvent;
                            researchToolbarViewModel.AddNoteEvent += ViewModel_DraggedTextEvent;
                            researchToolbarViewModel.CollectHighlightsEvent += ViewModel_CollectHighlightsEvent;
                            researchToolbarViewModel.Window.Closing += Window_Closing;
                            _toolbar.ChangeButtonToggleState(true, "ResearchFolder", true);
                        }
                        else
                        {
                            _toolbar.ChangeButtonToggleState(false, "ResearchFolder", true);
                            researchToolbarViewModel.Window.Close();
                            return;
                        }
                        researchToolbarViewModel.Window.Show();
                        break;
                    case "Mind Mapper":
                    case "Fact Mapper":
                    case "MindMapper":
                        // The locale string starts as "uk"; UK, US and Australia licences all map
                        // to "us", and every other locale keeps "uk", so a US licence gives the
                        // arguments "/local:us 123".
                        string locale = "uk";
                        switch (_licence.LocaleFromLocaleFolder)
                        {
                            case Locale.UK:
                            case Locale.US:
                            case Locale.Australia:
                                locale = "us";
                                break;
                            default:
                                break;
                        }

                        // The launcher is expected in the same folder as the running executable.
                        string onlineMMLaucherPath = System.IO.Path.GetDirectoryName(Application.ExecutablePath) + System.IO.Path.DirectorySeparatorChar + "OnlineMindMapLauncher.exe";
                        string onlineMMLaucherArguments = string.Format(System.Globalization.CultureInfo.CurrentCulture, "/local:{0} 123", locale);

                        StringBuilder serialNumberStr = new StringBuilder(255);
                        // The serial number from the REGISTER section of the register ini is
                        // appended after a space only when non-empty.
                        GetPrivateProfileString("REGISTER", "SerialNumber", "", serialNumberStr, 255, Licence.RegisterIniPath);

                        string serialNumbertesting = serialNumberStr.ToString();

                        if (serialNumbertesting != "") {
                            onlineMMLaucherArguments = onlineMMLaucherArguments + " " + serialNumbertesting;
                        }

                        // LaunchFile takes the arguments first and the path second.
                        FileUtilities.LaunchFile(onlineMMLaucherArguments, onlineMMLaucherPath);

                        break;
                    case "Fact Finder":
                    case "FactFinder":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }
                        // The fact finder runs against the saved default search site.
                        InitialiseFactFinderWizard();
                        DoFactFind(_settings.FactFinder.DefaultSearch);
                        break;
                    case "ManualTextEntry":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }
                        // The text entry form is non-modal; its Closing and RunFactFinder handlers
                        // are attached before it is shown, and _factFinderManualTextEntryOpen
                        // marks it open.
                        if (DialogsOnScreen()) {
                            return;
                        }
                        FactFinderTextEntryForm textEntryForm = new FactFinderTextEntryForm();
                        textEntryForm.Closing += frmTextEntry_Closing;
                        textEntryForm.RunFactFinder += frmTextEntry_RunFactFinder;
                        textEntryForm.Show();
                        _factFinderManualTextEntryOpen = true;
                        break;
                    case "Add Web Image...":
                    case "AddImageFact":
                        // Adding a web image is refused while the masking options window is open
                        // or masking is in use; each shows a message and returns before the target
                        // window changes.
                        if (_screenMaskOptionsOpen) {
                            new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                MessageText = "Please close the Screen Masking Options window and try again.",
                                WindowTitle = _settings.ApplicationTitle
                            }.Show();
                            return;
                        } else if (_UseScreenMasking) {
                            new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                MessageText = "Screen Masking and Add Web Image are not compatible. Please turn off Screen Masking and try again.",
                                WindowTitle = _settings.ApplicationTitle
                            }.ShowDialog();
                            return;
                        }

                        _hClass.SetTargetWindow();
                        // Same logged-on-elsewhere check as the research folder, but after the
                        // target window has been taken.
                        if ((_canLoadPropertyController == false)) {
                            new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog
                            {
                                MessageText = "This user is currently logged on to a different machine. The Fact Folder cannot be run for the same user on two machines",
                                WindowTitle = _settings.ApplicationTitle
                            }.Show();
                            return;
                        }

                        // The property controller is loaded before any background work is queued.
                        LoadPropertyController();
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }
                        // If web hover is already active the click does nothing more; otherwise
                        // WebHoverWaitCallback runs on a thread-pool thread and ClickButton
                        // returns without waiting.
                        if (blnWebHoverActive) {
                            break;
                        }
                        System.Threading.ThreadPool.QueueUserWorkItem(WebHoverWaitCallback);
                        break;
                    case "AddClipboardFact":
                        if ((_canLoadPropertyController == false))
                        {
                            new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                MessageText = "This user is currently logged on to a different machine. The Fact Folder cannot be run for the same user on two machines",
                                WindowTitle = _settings.ApplicationTitle
                            }.Show();
                            return;
                        }
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }
                        LoadPropertyController();
                        // The clipboard fact is added on a thread-pool thread, so ClickButton
                        // returns at once.
                        System.Threading.ThreadPool.QueueUserWorkItem(AddClipboardWaitCallback);
                        break;
                    case "MindMapperCustom":
                        // Same locale and serial rules as the mind mapper case, with "
                        // CustomLibrary" always appended last, so a US licence with no serial
                        // gives "/local:us 123 CustomLibrary".
                        string customLocale = "uk";

                        switch (_licence.LocaleFromLocaleFolder)
                        {
                            case Locale.UK:
                            case Locale.US:
                            case Locale.Australia:
                                customLocale = "us";
                                break;
                            default:
                                break;
                        }
                        string onlineMMLaucherPathMan = System.IO.Path.GetDirectoryName(Application.ExecutablePath) + System.IO.Path.DirectorySeparatorChar + "OnlineMindMapLauncher.exe";
                        string onlineMMLaucherArgumentsMan = string.Format(System.Globalization.CultureInfo.CurrentCulture, "/local:{0} 123", customLocale);
                        StringBuilder serialNumberStrMan = new StringBuilder(255);
                        GetPrivateProfileString("REGISTER", "SerialNumber", "", serialNumberStrMan, 255, Licence.RegisterIniPath);
                        string customSerial = serialNumberStrMan.ToString();

                        if (customSerial != "") {
                            onlineMMLaucherArgumentsMan = onlineMMLaucherArgumentsMan + " " + customSerial;
                        }

                        onlineMMLaucherArgumentsMan = onlineMMLaucherArgumentsMan + " CustomLibrary";

                        FileUtilities.LaunchFile(onlineMMLaucherArgumentsMan, onlineMMLaucherPathMan);

                        break;
                    case "Screenshot Reader":
                    case "ScreenshotReader_":
                        OpenScreenshotReader(false);
                        break;
                    case "Translator":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }
                        string selectedTranslationText = "";
                        // The size check runs before the selection is read; when it reports too
                        // large, the click ends with nothing translated.
                        if (_hClass.IsWordDocTooLarge(true))
                        {
                            return;
                        }
                        selectedTranslationText = _hClass.GetSelectionText(false);
                        // Characters with codes 8220 and 8221 are each replaced by a straight
                        // double quote before the text is sent.
                        selectedTranslationText = selectedTranslationText.Replace(Convert.ToChar(8220).ToString(), "\"");
                        selectedTranslationText = selectedTranslationText.Replace(Convert.ToChar(8221).ToString(), "\"");
                        // An empty selection does not translate; it shows the localised
                        // TranslateMaxCharacters message instead.
                        if ((selectedTranslationText != string.Empty))
                        {
                            ParagraphTranslationLauncher.TranslationLauncher translation = new ParagraphTranslationLauncher.TranslationLauncher();
                            try {
                                // Colours are parsed as HTML colours; when parsing throws, the
                                // same value is retried with "#" in front, so a stored "FFCC00"
                                // still works. A value that fails the retry too throws into the
                                // outer catch.
                                translation.Background = System.Drawing.ColorTranslator.FromHtml(ApplicationSettings.Instance.Translation.BackgroundColor);
                            } catch (Exception) {
                                translation.Background = System.Drawing.ColorTranslator.FromHtml("#" + ApplicationSettings.Instance.Translation.BackgroundColor);
                            }
                            try
                            {
                                translation.Foreground = System.Drawing.ColorTranslator.FromHtml(ApplicationSettings.Instance.Translation.ForegroundColor);
                            }
                            catch (Exception)
                            {
                                translation.Foreground = System.Drawing.ColorTranslator.FromHtml("#" + ApplicationSettings.Instance.Translation.ForegroundColor);
                            }

                            translation.FontSize = ApplicationSettings.Instance.Translation.FontSize;

                            // The base address comes from Translation.ini in the admin folder when
                            // that file exists, with the built-in address as the default for a
                            // missing entry.
                            if ((File.Exists(ApplicationSettings.Instance.CurrentPath.AdminPath + @"\Translation.ini")))
                            {
                                StringBuilder strURL = new StringBuilder(255);
                                GetPrivateProfileString("Translator", "URL", "http://translator.example/Default.aspx", strURL, 255, ApplicationSettings.Instance.CurrentPath.AdminPath + @"\Translation.ini");
                                translation.BaseURL = strURL.ToString();
                            }
                            else
                            {
                                translation.BaseURL = @"http://translator.example/Default.aspx";
                            }

                            // The text is HTML-encoded before the launcher gets it.
                            translation.Text = System.Web.HttpUtility.HtmlEncode(selectedTranslationText);

                            // An empty From language is set to "en" and saved. If the To language
                            // is also "en", the target comes from the locale: UK and Australia
                            // give "es", every other locale "fr", and that target is not saved
                            // back. Otherwise the saved To language is used.
                            if (ApplicationSettings.Instance.Translation.FromLanguage == "")
                            {
                                string languageFrom = "en";
                                translation.Translate_From_Shortcode = languageFrom;
                                ApplicationSettings.Instance.Translation.FromLanguage = languageFrom;
                                if (ApplicationSettings.Instance.Translation.ToLanguage == "en")
                                {
                                    switch (_licence.LocaleFromLocaleFolder)
                                    {
                                        case Locale.UK:
                                            languageFrom = "es";
                                            break;
                                        case Locale.US:
                                            languageFrom = "fr";
                                            break;
                                        case Locale.Canada:
                                            languageFrom = "fr";
                                            break;
                                        case Locale.Australia:
                                            languageFrom = "es";
                                            break;
                                        case Locale.NewZealand:
                                            languageFrom = "fr";
                                            break;
                                        default:
                                            languageFrom = "fr";
                                            break;
                                    }
                                    translation.Translate_To_Shortcode = languageFrom;
                                }
                                else
                                {
                                    translation.Translate_To_Shortcode = ApplicationSettings.Instance.Translation.ToLanguage;
                                }

                            }
                            else
                            {
                                translation.Translate_From_Shortcode = ApplicationSettings.Instance.Translation.FromLanguage;
                                translation.Translate_To_Shortcode = ApplicationSettings.Instance.Translation.ToLanguage;
                            }

                            // Speech speed maps to a named speed: 0 to 24 very slow, 25 to 39
                            // slow, 40 to 69 medium, 70 to 100 fast, so 55 gives MEDIUM_SPEED.
                            // Values below 0 or above 100 leave the previously stored name
                            // unchanged.
                            if (ApplicationSettings.Instance.Speech.VoiceSpeed >= 0 && ApplicationSettings.Instance.Speech.VoiceSpeed < 25) {
                                ApplicationSettings.Instance.Translation.VoiceSpeed = "VERY_SLOW_SPEED";
                            } else if (ApplicationSettings.Instance.Speech.VoiceSpeed >= 25 && ApplicationSettings.Instance.Speech.VoiceSpeed < 40) {
                                ApplicationSettings.Instance.Translation.VoiceSpeed = "SLOW_SPEED";
                            } else if (ApplicationSettings.Instance.Speech.VoiceSpeed >= 40 && ApplicationSettings.Instance.Speech.VoiceSpeed < 70) {
                                ApplicationSettings.Instance.Translation.VoiceSpeed = "MEDIUM_SPEED";
                            } else if (ApplicationSettings.Instance.Speech.VoiceSpeed >= 70 && ApplicationSettings.Instance.Speech.VoiceSpeed <= 100) {
                                ApplicationSettings.Instance.Translation.VoiceSpeed = "FAST_SPEED";
                            }
                            translation.EBA_Voice_Speeds_String = ApplicationSettings.Instance.Translation.VoiceSpeed;

                            // After launching, analytics records the language pair in the event
                            // name and the length of the selected text as the value, so 120
                            // characters give 120.
                            translation.LaunchTranslationSite();
                            translation = null;
                            Analytics.Analytics.Send("Translator" + " - " + Analytics.Analytics.EventAction.Clicked + $" - Translation from {ApplicationSettings.Instance.Translation.FromLanguage} to {ApplicationSettings.Instance.Translation.ToLanguage}", selectedTranslationText.Length);
                        } else {
                            new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                MessageText = CommonControls.Resources.Instance.GetLocalizedValue("TranslateMaxCharacters"),
                                WindowTitle = _settings.ApplicationTitle
                            }.Show();
                        }
                        break;
                    case "Prediction":
                        // Prediction refuses to start while CheckIt is running.
                        if (checkIt != null && checkIt.IsOn) {
                            ShowMessage(CommonControls.Resources.Instance.GetLocalizedValue("CheckItSwithcOff"), _settings.ApplicationTitle);
                            return;
                        }

                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }

                        // Only the first prediction click of this instance changes the system
                        // parameter and broadcasts WM_WININICHANGE; the flag stays false
                        // afterwards.
                        if (blnPredictionFirstLoad)
                        {
                            blnPredictionFirstLoad = false;
                            SystemParametersInfo(71, 1, IntPtr.Zero, 3);
                            PostMessage((IntPtr)HWND_BROADCAST, WM_WININICHANGE, 71, IntPtr.Zero);
                        }
                        // A leftover preview word bank in the user folder is deleted before
                        // prediction starts; the options, download and learn cases do the same.
                        if (!string.IsNullOrEmpty(_settings.CurrentPath.UserPath) && System.IO.File.Exists(_settings.CurrentPath.UserPath + @"\PreviewWordBank.prd"))
                        {
                            System.IO.File.Delete(_settings.CurrentPath.UserPath + @"\PreviewWordBank.prd");
                        }
                        // The function-key hook is switched on and PredictionOpen set on every
                        // click, before the toggle below decides whether prediction opens or
                        // closes.
                        _SpeechHookListener.PredictFunctionKeyHook(true);
                        _hClass.PredictionOpen = true;
                        bool usePredictionExeCode = false;
                        // A null view model means prediction is opening. For the four language
                        // codes listed, a separate prediction process is started and the view
                        // model is told to use it; any exception there is ignored.
                        if (predictionViewModel == null)
                        {
                            CommonControls.GlobalEvents.LanguageSettingsChaged += GlobalEvents_LanguageSettingsChaged;
                            try {
                                switch (ApplicationSettings.Instance.AppBar.Language)
                                {
                                    case "da-DK":
                                    case "nb-NO":
                                    case "nn-NO":
                                    case "sv-SE":
                                        InitialisePredictionProcess("");
                                        usePredictionExeCode = true;
                                        break;
                                    default:
                                        break;
                                }
                            } catch (Exception) {
                            }

                            if (ServiceBridge.Logic.FeatureChecker.UseServiceBridgeFeatureForLocale(ServiceBridge.Feature.Prediction, ApplicationSettings.Instance.AppBar.Language))
                            {
                                ServiceBridge.Logic.StartServiceBridge(null);
                            }

                            // The manager is initialised before the view model that takes it; the
                            // engine's insert and knowledge-changed events are hooked, and
                            // interfacePredWin points at the same manager.
                            InitialisePredictionManager();
                            predictionViewModel = PredictionFactory.CreatePredictionViewModelInstance(this, _predManager, usePredictionExeCode);
                            predictionViewModel.Window.Closing += PredictionWindow_Closing;

                            _hClass.PredictionInsert += _hClass_PredictionInsert;
                            _toolbar.ChangeButtonToggleState(true, "Prediction", true);
                            _hClass.PredictionKnowledgeChanged += _hClass_PredictionKnowledgeChanged;

                            interfacePredWin = _predManager;
                            predictionViewModel.Window.ShowWindow();

                            AnalyticsCapture.SendPredictionOnEvent();
                        }
                        else
                        {
                            // When the view model exists, the click closes prediction: button off,
                            // DISPOSE sent to the prediction process, the language handler removed
                            // and the window closed.
                            _toolbar.ChangeButtonToggleState(false, "Prediction", true);
                            SendMessageToPredictionProcess("DISPOSE", "");
                            CommonControls.GlobalEvents.LanguageSettingsChaged -= GlobalEvents_LanguageSettingsChaged;
                            predictionViewModel.Window.Close();
                        }
                        // Opening and closing both end by taking the target window and
                        // resynchronising the engine.
                        _hClass.SetTargetWindow();
                        _hClass.ReSynchronise();
                        break;
                    case "Wizard":
                    case "Word Wizard":
                        // Word Wizard only reads the admin Dictionary.ini; when
                        // DictionaryBasicOnly is "true" in any letter case, a blocked message is
                        // shown, and otherwise this case does nothing more.
                        if (File.Exists(ApplicationSettings.Instance.CurrentPath.AdminPath + @"\Dictionary.ini"))
                        {
                            StringBuilder blnBasicOnlyStr = new StringBuilder(255);
                            GetPrivateProfileString("Dictionary", "DictionaryBasicOnly", "", blnBasicOnlyStr, 255,
                                ApplicationSettings.Instance.CurrentPath.AdminPath + @"\Dictionary.ini");
                            if (blnBasicOnlyStr.ToString().ToLower() == "true")
                            {
                                new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                    MessageText = "The Word Wizard feature has been blocked by the System Administrator.",
                                    WindowTitle = _settings.ApplicationTitle
                                }.Show();
                            }
                        }
                        break;
                    case "FactFinderOptions":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }

                        // The options form opens only when no other dialog is on screen; its
                        // RunFactFinderWizard and Closing handlers are hooked first and the open
                        // flag set after showing.
                        if (DialogsOnScreen()) {
                            return;
                        }
                        InitialiseFactFinderWizard();
                        FactFinderOptionsForm ffSettingsForm = new FactFinderOptionsForm();
                        ffSettingsForm.RunFactFinderWizard += frmOptions_RunFactFinderWizard;
                        ffSettingsForm.Closing += frmOptions_Closing;
                        ffSettingsForm.Show();
                        _factFinderOptionsDialogOpen = true;
                        break;
                    case "PDFAloud":
                    case "PDF Aloud":
                        // PDF Aloud refuses to open while CheckIt is running; otherwise the reader
                        // opens with no document.
                        if ((checkIt != null && checkIt.IsOn))
                        {
                            ShowMessage(CommonControls.Resources.Instance.GetLocalizedValue("CheckItSwithcOff"), _settings.ApplicationTitle);
                            return;
                        }

                        OpenPDFReader(null);
                        break;
                    case "Speech Input":
                    case "SpeechInput":
                    case "TalkAndType":
                    case "TalkAndTypeDictation":
                        // Speech-to-text starts and the app bar's extra icons popup is closed.
                        DoSpeechToText();
                        _appbar.CloseExtraIconsPopup();
                        break;
                    case "DaisyReader":
                    case "Daisy Reader":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }

                        // Pause, Forward and Rewind are enabled before the driver starts, since
                        // those cases route to the protected-book player when one is open. A new
                        // driver is built on every click with four events hooked, both open flags
                        // are set before RunDaisyReader gets the locale name, and a failure is
                        // only traced, leaving the flags set.
                        if (DialogsOnScreen()) {
                            return;
                        }

                        try
                        {
                            SetPauseButtonEnabled(true);
                            _toolbar.setEnabled("Forward", true);
                            _toolbar.setEnabled("Rewind", true);
                            _daisyDriver = new Daisy.DaisyDriver();
                            _daisyDriver.LastPageReached += _daisyDriver_LastPageReached;
                            _daisyDriver.PageChanged += _daisyDriver_PageChanged;
                            _daisyDriver.FirstPageReached += _daisyDriver_FirstPageReached;
                            _daisyDriver.Exiting += _daisyDriver_Exiting;
                            _daisyDialogOpen = true;
                            _hClass.DaisyIsOpen = true;
                            _daisyDriver.RunDaisyReader((_licence.LocaleFromLocaleFolder).ToString());
                        }
                        catch (Exception e)
                        {
                            System.Diagnostics.Trace.WriteLine("Error in method : " + e.ToString());
                        }
                        break;
                    case "Pronunciation Tutor":
                    case "Pronounce":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }

                        if (DialogsOnScreen()) {
                            return;
                        }

                        // The tutor accepts no selection or a single space-separated word; two or
                        // more words give a message and return.
                        string selectedTutorText = "";
                        if ((_hClass.IsAnyTextSelected()))
                        {
                            selectedTutorText = _hClass.GetSelectionText(false);
                            if (selectedTutorText != "")
                            {
                                string[] tutorWords = selectedTutorText.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                                if ((tutorWords.Length > 1))
                                {
                                    new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                        MessageText = "Please select a word for the Pronunciation Tutor.",
                                        WindowTitle = _settings.ApplicationTitle
                                    }.Show();
                                    return;
                                }
                            }
                        }

                        // _pronunciationTutorOpen is set before the form is built, and cleared
                        // only if building or filling it throws.
                        _pronunciationTutorOpen = true;
                        try
                        {
                            PronouncerForm pronSearchForm = new PronouncerForm(_licence.IsVirtualBuild);
                            pronSearchForm.Closing += pronForm_Closing;
                            pronSearchForm.Show();
                            // The form is shown before StartUpText is given the selected word.
                            pronSearchForm.StartUpText = selectedTutorText;

                            // Network say-like pairs are added first, matching originals to
                            // replacements by index, so both lists must share order and the
                            // replacements list must be at least as long. A user pronunciation
                            // whose original word equals a network original, ignoring case, is
                            // skipped: a network "Tom" hides a user entry "tom".
                            ArrayList ogWords = NetworkApplicationSettings.Instance.SayLikeSettings.SayLikeOriginals();
                            ArrayList replacementWords = NetworkApplicationSettings.Instance.SayLikeSettings.SayLikeReplacements();
                            bool displayingNetworkItem = false;

                            for (int i = 0; i < ogWords.Count; i++)
                            {
                                pronSearchForm.AddToPronunciation(ogWords[i].ToString(), replacementWords[i].ToString());
                            }
                            foreach (PronunciationItem item in _settings.Speech.PronunciationItems)
                            {
                                displayingNetworkItem = false;
                                foreach (object original in ogWords)
                                {
                                    if (original.ToString().ToLower() == item.OriginalWord.ToLower())
                                    {
                                        displayingNetworkItem = true;
                                    }
                                }
                                if (displayingNetworkItem)
                                {
                                    displayingNetworkItem = false;
                                    continue;
                                }
                                else
                                {
                                    pronSearchForm.AddToPronunciation(item.OriginalWord, item.Pronunciation);
                                }
                            }
                        }
                        catch (System.Exception exc)
                        {
                            _pronunciationTutorOpen = false;
                            // The failure message appears only when the OS major version is 6 or
                            // higher; the trace is written in every case.
                            if (System.Environment.OSVersion.Version.Major >= 6)
                            {
                                new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                    MessageText = "Pronunciation Tutor has failed to open.\nPlease contact www.support.example Support for assistance.",
                                    WindowTitle = _settings.ApplicationTitle
                                }.ShowDialog();
                            }

                            Trace.WriteLine("Error in method: " + exc.ToString());
                        }
                        break;
                    case "Speech video tour...":
                    case "Watch Speech video tour...":
                        // Each video tour tag maps to a fixed file name for StartFlashVideo; the
                        // short label and the "Watch" label of a tour share one file.
                        StartFlashVideo("speech.mp4");
                        break;
                    case "Speech Input video tour...":
                    case "Watch Speech Input video tour...":
                        StartFlashVideo("speech input.mp4");
                        break;
                    case "Homophones video tour...":
                    case "Watch Homophone video tour...":
                        StartFlashVideo("homophones.mp4");
                        break;
                    case "Calculator video tour...":
                    case "Watch Calculator video tour...":
                        StartFlashVideo("calculators.mp4");
                        break;
                    case "Dictionary video tour...":
                    case "Watch Dictionary video tour...":
                        StartFlashVideo("dictionary.mp4");
                        break;
                    case "Picture Dictionary video tour...":
                    case "Watch Picture Dictionary video tour...":
                        StartFlashVideo("Picture Dictionary.mp4");
                        break;
                    case "Pronunciation Tutor video tour...":
                        StartFlashVideo("Pronunciation.mp4");
                        break;
                    case "Prediction video tour...":
                    case "Watch Prediction video tour...":
                        StartFlashVideo("word prediction.mp4");
                        break;
                    case "Speech Maker video tour...":
                    case "Watch Speech Maker video tour...":
                        StartFlashVideo("speech maker.mp4");
                        break;
                    case "Scanning video tour...":
                    case "Watch Scanning video tour...":
                        StartFlashVideo("scanning.mp4");
                        break;
                    case "Fact Finder video tour...":
                    case "Watch Fact Finder video tour...":
                        StartFlashVideo("fact finder.mp4");
                        break;
                    case "Fact Folder video tour...":
                    case "Watch Fact Folder video tour...":
                        StartFlashVideo("fact folder.mp4");
                        break;
                    case "Toolbar video tour...":
                    case "Watch Toolbar video tour...":
                        StartFlashVideo("toolbar.mp4");
                        break;
                    case "Screenshot Reader video tour...":
                    case "Watch Screenshot Reader video tour...":
                        StartFlashVideo("screenshot reader.mp4");
                        break;
                    case "Study Skills video tour...":
                    case "Watch Study Skills video tour...":
                        StartFlashVideo("study skills.mp4");
                        break;
                    case "Screen Masking video tour...":
                    case "Watch Screen Masking video tour...":
                        StartFlashVideo("Screen Masking.mp4");
                        break;
                    case "Translator video tour...":
                    case "Watch Translator video tour...":
                        StartFlashVideo("Translator.mp4");
                        break;
                    case "Voice Note video tour...":
                    case "Watch Voice Note video tour...":
                        StartFlashVideo("Voice Note.mp4");
                        break;
                    case "Word Cloud video tour...":
                    case "Watch Word Cloud video tour...":
                        StartFlashVideo("Word Cloud.mp4");
                        break;
                    case "Vocabulary video tour...":
                        StartFlashVideo("Vocabulary.mp4");
                        break;
                    case "Word Wizard video tour...":
                        StartFlashVideo("word wizard.mp4");
                        break;
                    case "Fact Mapper video tour...":
                        StartFlashVideo("fact mapper.mp4");
                        break;
                    case "Daisy Reader video tour...":
                        StartFlashVideo("daisy reader.mp4");
                        break;
                    case "Verb Checker video tour...":
                        StartFlashVideo("verb checker.mp4");
                        break;
                    case "PDF Aloud video tour...":
                        StartFlashVideo("PDFaloud.mp4");
                        break;
                    case "Spelling video tour...":
                    case "Watch Spelling video tour...":
                        StartFlashVideo("Spelling.mp4");
                        break;
                    case "LoadMySettings":
                        LoadSettingsFromAlternateLocation();
                        break;
                    case "CloudApps":
                        //Show Cloud Apps Page
                        string cloudSerial = Activation.GetInstance().GetSerialNumberFromRegisterINI();
                        string cloudUrl;
                        // ESL and Junior_ESL licences get a fixed apps page; every other licence
                        // type gets a page built with the serial number and the remote-user flag.
                        if (Licence.GetInstance().Type == Licence.LicenceType.ESL || Licence.GetInstance().Type == Licence.LicenceType.Junior_ESL) {
                            cloudUrl = "http://apps.example/rwTutor/webAppsHolding.asp";
                        } else {
                            cloudUrl = "http://apps.example/Apps/?SerialNumber=" + cloudSerial + "&AppName=All&IsRemote=" + Activation.IsRemoteUser();
                        }

                        FileUtilities.LaunchHTMLPage(cloudUrl);
                        break;
                    case "Scan":
                        LaunchUnifiedScanWindow();
                        break;
                    case "TakeSettingsHomeCode":
                        TakeSettingsHome();
                        break;
                    case "ShowHiddenWindows":
                        ShowWindowsBehindAppBar();
                        break;
                    case "NimasConverter":
                        // With TS_ORIGIN unset, the converter is looked for in the startup folder;
                        // when set, its text up to the last backslash is used, so
                        // "C:\Apps\Tool\run.exe" gives "C:\Apps\Tool". A value with no backslash
                        // makes Substring throw into the outer catch. The executable's own path is
                        // passed as its argument.
                        string nimasOrigin = System.Environment.GetEnvironmentVariable("TS_ORIGIN");
                        string nimasFolder = "";
                        if (nimasOrigin == null) {
                            nimasFolder = Application.StartupPath;
                        } else {
                            nimasOrigin = nimasOrigin.Substring(0, nimasOrigin.LastIndexOf("\\"));
                            nimasFolder = nimasOrigin;
                        }
                        new System.Diagnostics.Process
                        {
                            StartInfo = {
                                            FileName = nimasFolder + "\\nimas2h.exe",
                                            Arguments = nimasFolder + "\\nimas2h.exe"
                                        }
                        }.Start();
                        break;
                    case "SpellAloud":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }
                        // The dialog check is skipped while Spell Aloud is already open, so a new
                        // word can be spelled in the existing form.
                        if (!_spellAloudOpen && DialogsOnScreen()) {
                            return;
                        }

                        string speech = "";
                        if (_hClass.IsAnyTextSelected()) {
                            speech = _hClass.GetSelectionText(false);
                        }

                        // The selection is split on spaces with empty parts dropped: exactly one
                        // word creates the form once and spells it; spaces only, or no selection,
                        // ask for a word; two or more words ask for only one.
                        if (speech != "") {
                            string[] spellWords = speech.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                            if ((spellWords.Length == 1))
                            {
                                if ((frmSpellaloud == null))
                                {
                                    frmSpellaloud = new SpellAloudForm();
                                    frmSpellaloud.Closing += frmSpellaloud_Closing;
                                    frmSpellaloud.Show();

                                }
                                _spellAloudOpen = true;
                                frmSpellaloud.SpellItAloud(speech);
                                break;
                            }

                            if (spellWords.Length == 0)
                            {
                                new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                    MessageText = "Please select a word for Spell Aloud.",
                                    WindowTitle = _settings.ApplicationTitle
                                }.Show();
                                break;
                            }

                            new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                MessageText = "Please select only one word for Spell Aloud.",
                                WindowTitle = _settings.ApplicationTitle
                            }.Show();

                        } else {
                            new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                MessageText = "Please select a word for Spell Aloud.",
                                WindowTitle = _settings.ApplicationTitle
                            }.Show();
                        }
                        break;
                    case "VerbConjugation":
                    case "Verb Checker":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }
                        if (DialogsOnScreen()) {
                            return;
                        }
                        // The target window is taken and messages processed before the selection
                        // is read; more than one word gives a message and no wizard.
                        _hClass.SetTargetWindow();
                        Application.DoEvents();

                        string selectedVerbText = "";
                        if ((_hClass.IsAnyTextSelected()))
                        {
                            selectedVerbText = _hClass.GetSelectionText(false);
                            if (selectedVerbText != "")
                            {
                                string[] verbWords = selectedVerbText.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                                if ((verbWords.Length > 1))
                                {
                                    new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                        MessageText = "Please select a word for the Verb Checker.",
                                        WindowTitle = _settings.ApplicationTitle
                                    }.Show();
                                    return;
                                }
                            }
                        }

                        // The dictionary is created before the wizard, which gets it along with
                        // the locale as a number and the ESL flag for ESL and Junior_ESL licences.
                        // _verbConjugationDialogOpen is set first and cleared on failure, with the
                        // message only on OS major version 6 or higher.
                        CreateDictionary();
                        _verbConjugationDialogOpen = true;
                        try
                        {
                            VerbConjugationWizard vcForm = new VerbConjugationWizard();
                            vcForm.StartUpText = selectedVerbText;
                            vcForm.DicToUse = _dictionary;
                            vcForm.Locale = (int)_licence.LocaleFromLocaleFolder;
                            if (_licence.Type == Licence.LicenceType.ESL || _licence.Type == Licence.LicenceType.Junior_ESL)
                            {
                                vcForm.ESLBuild = true;
                            }
                            vcForm.Closing += vcForm_Closing;
                            vcForm.Show();
                        }
                        catch (System.Exception ex)
                        {
                            _verbConjugationDialogOpen = false;
                            if (System.Environment.OSVersion.Version.Major >= 6)
                            {
                                new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                    MessageText = "Verb Checker has failed to open.\nPlease contact www.support.example Support for assistance.",
                                    WindowTitle = _settings.ApplicationTitle
                                }.ShowDialog();
                            }
                            Trace.WriteLine("Error in method: " + ex.ToString());
                        }
                        break;
                    case "AutoReadingChange":
                        // This tag is only traced with the current window type.
                        System.Diagnostics.Trace.WriteLine("AutoReadingChange, " + HighlightingEngine.Instance.WindowType.ToString());
                        break;
                    case "ReadTheWeb":
                        SpeechSettings speechSettings = ApplicationSettings.Instance.Speech;
                        // The setting is flipped and the button shows the new state; web
                        // highlighting itself is changed by the WebHighlightChange case.
                        bool newState = !speechSettings.ReadTheWeb;
                        speechSettings.ReadTheWeb = newState;
                        _toolbar.ChangeButtonToggleState(newState, "ReadTheWeb", true);
                        break;
                    case "WebHighlightChange":
                        // Screen reading is initialised, then web highlighting follows ReadTheWeb;
                        // speech is stopped only when turning it off with screen reading disabled.
                        InitialiseScreenReading();
                        if (_settings.Speech.ReadTheWeb) {
                            _screenReading.Webhighlighting = true;
                        } else {
                            if (_settings.Speech.ScreenReadingEnabled == false) {
                                _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                            }
                            _screenReading.Webhighlighting = false;
                        }
                        // The FastHTML entry in Settings.ini in the temp folder is written True or
                        // False only when that file already exists; no file is created.
                        string screenReadingWebRef = Path.GetTempPath() + "\\Settings.ini";
                        if (File.Exists(screenReadingWebRef))
                        {
                            if (_settings.Speech.ReadTheWeb)
                            {
                                WritePrivateProfileString("General", "FastHTML", "True", screenReadingWebRef);
                            }
                            else
                            {
                                WritePrivateProfileString("General", "FastHTML", "False", screenReadingWebRef);
                            }
                        }
                        break;
                    case "MenuChangeScreenReading":
                        // Screen reading's Enabled simply mirrors the setting after
                        // initialisation.
                        InitialiseScreenReading();
                        if (_settings.Speech.ScreenReadingEnabled) {
                            _screenReading.Enabled = true;
                        } else {
                            _screenReading.Enabled = false;
                        }
                        break;
                    case "Rewind":
                        // A protected Daisy book's player rewinds by one step; otherwise the
                        // engine reads the previous sentence with the saved selection type.
                        SpeechAnalytics.SendRewindButtonClickEvent();
                        if ((_daisyDriver != null && _daisyDriver.MainDlg != null))
                        {
                            if (_daisyDriver.MainDlg.ProtectedBook == true)
                            {
                                if ((_daisyDriver.MainDlg.DPlayer != null))
                                {
                                    _daisyDriver.MainDlg.DPlayer.Rewind(1);
                                    break;
                                }
                            }
                        }
                        _hClass.SelectType = (HighlightingEngine.SelectionType) _settings.Speech.SelectionType;
                        _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.ReadPreviousSentence);
                        break;
                    case "Forward":
                        // A protected Daisy book's player moves forward by one step; otherwise the
                        // engine reads the next sentence.
                        SpeechAnalytics.SendForwardButtonClickEvent();
                        if ((_daisyDriver != null && _daisyDriver.MainDlg != null))
                        {
                            if (_daisyDriver.MainDlg.ProtectedBook == true)
                            {
                                if ((_daisyDriver.MainDlg.DPlayer != null))
                                {
                                    _daisyDriver.MainDlg.DPlayer.FastForward(1);
                                    break;
                                }
                            }
                        }
                        _hClass.SelectType = (HighlightingEngine.SelectionType) _settings.Speech.SelectionType;
                        _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.ReadNextSentence);
                        break;
                    case "TextReaderClipboard":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }

                        if (DialogsOnScreen()) {
                            return;
                        }

                        // The clipboard variant reads through GetTextReaderText(true); empty text
                        // gives a message instead of a form.
                        string clipboardReaderText = _hClass.GetTextReaderText(true);
                        if (clipboardReaderText != string.Empty)
                        {
                            TextReaderForm trfClipboard = new TextReaderForm(CommonControls.Resources.Instance);
                            trfClipboard.Closing += frmTR_Closing;
                            trfClipboard.passedText = clipboardReaderText;
                            trfClipboard.OpenInTextReader = true;
                            trfClipboard.Show();
                            _textReaderDialogOpen = true;
                            break;
                        }
                        new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                            MessageText = "There is no text currently in the clipboard.",
                            WindowTitle = _settings.ApplicationTitle
                        }.Show();
                        break;
                    case "TextReaderTextFile":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }

                        if (DialogsOnScreen()) {
                            return;
                        }

                        // The file variant reads through GetTextReaderText(false); empty text ends
                        // the case without any message.
                        string textReaderText = _hClass.GetTextReaderText(false);
                        if (textReaderText != string.Empty)
                        {
                            TextReaderForm trf = new TextReaderForm(CommonControls.Resources.Instance);
                            trf.passedText = textReaderText;
                            trf.OpenInTextReader = true;
                            trf.Closing += frmTR_Closing;
                            trf.Show();
                            _textReaderDialogOpen = true;
                        }
                        break;
                    case "PopupDictionary":
                    // These option tags are accepted and do nothing here.
                    case "ScanningOptions":
                    case "ScreenMaskingOptions":
                    case "Screen Masking Options...":
                    case "ScreenshotOptions":
                        break;
                    case "SpellingOptions":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }

                        if (DialogsOnScreen()) {
                            return;
                        }
                        // Options panels are initialised before each page opens, and
                        // _OptionsPanelOpened is set afterwards.
                        InitialiseOptionsPanels();
                        IOptions.OpenSpellingOptions();
                        _OptionsPanelOpened = true;
                        break;
                    case "GeneralOptions":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }
                        if (DialogsOnScreen()) {
                            return;
                        }
                        // General options dispose the hot keys before the panel opens.
                        HotKeysDispose();
                        InitialiseOptionsPanels();
                        IOptions.OpenGeneralOptions(_appbar, _toolbar);
                        _OptionsPanelOpened = true;
                        break;
                    case "ParagraphTranslationOptions":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }

                        if (DialogsOnScreen()) {
                            return;
                        }
                        InitialiseOptionsPanels();
                        IOptions.OpenParagraphTranslationOptions(_licence.LocaleFromLocaleFolder);
                        _OptionsPanelOpened = true;
                        break;
                    case "PredictionOptions":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }

                        if (DialogsOnScreen()) {
                            return;
                        }
                        if ((!string.IsNullOrEmpty(_settings.CurrentPath.UserPath) && System.IO.File.Exists(_settings.CurrentPath.UserPath + @"\PreviewWordBank.prd")))
                        {
                            System.IO.File.Delete(_settings.CurrentPath.UserPath + @"\PreviewWordBank.prd");
                        }
                        // The prediction manager is initialised before the prediction options page
                        // that reads from it.
                        InitialisePredictionManager();
                        InitialiseOptionsPanels();
                        IOptions.OpenPredictionOptions();
                        _OptionsPanelOpened = true;
                        break;
                    case "DownloadPrdOnline":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }

                        if (DialogsOnScreen()) {
                            return;
                        }
                        if ((!string.IsNullOrEmpty(_settings.CurrentPath.UserPath) && System.IO.File.Exists(_settings.CurrentPath.UserPath + @"\PreviewWordBank.prd")))
                        {
                            System.IO.File.Delete(_settings.CurrentPath.UserPath + @"\PreviewWordBank.prd");
                        }
                        // The download form is non-modal; its Closing handler and open flag track
                        // it.
                        PredFileDownload predFileDownload = new PredFileDownload();
                        predFileDownload.Closing += _predFileDownload_Closing;
                        predFileDownload.Show();
                        _downloadPredFileDialogOpen = true;
                        break;
                    case "PredLearnClpBrdToFile":
                        ArrayList learnTexts = new ArrayList();
                        // The clipboard is read as plain text; no text gives a modal message and
                        // return before the preview word bank is deleted.
                        string clipboardText = (string)Clipboard.GetDataObject().GetData(DataFormats.Text);
                        if (clipboardText == null)
                        {
                            new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                MessageText = "No text has been found in the clipboard.\nPlease copy the text required for the new prediction word bank.",
                                WindowTitle = _settings.ApplicationTitle
                            }.ShowDialog();
                            return;
                        }
                        if ((!string.IsNullOrEmpty(_settings.CurrentPath.UserPath) && System.IO.File.Exists(_settings.CurrentPath.UserPath + @"\PreviewWordBank.prd")))
                        {
                            System.IO.File.Delete(_settings.CurrentPath.UserPath + @"\PreviewWordBank.prd");
                        }
                        InitialisePredictionManager();
                        // The info of every existing word bank is passed to the name dialog, which
                        // is pre-filled with the clipboard text; the text is read back from the
                        // dialog after OK.
                        PredictionMain.PRED_FILES predFiles = _predManager.optGetAllPRDfiles();
                        ArrayList fileInfos = new ArrayList();
                        for (int i = 0; i < predFiles._FileInfo.Count; i++)
                        {
                            fileInfos.Add(_predManager.optGetPredFileInfo(predFiles._FileInfo[i].ToString()));
                        }
                        PredFileNameDialog fileNameDialog = new PredFileNameDialog(fileInfos);
                        fileNameDialog.sPredictionFileText = clipboardText;
                        if (fileNameDialog.ShowDialog() == DialogResult.OK)
                        {
                            learnTexts.Add(fileNameDialog.sPredictionFileText);
                            // The progress dialog, with a maximum of 100, is shown and messages
                            // processed before the learn call blocks.
                            _progDialog = new Jalnetro_Presentation_Services.Common_Dialogs.ProgressDialog();
                            _progDialog.ProgressMaximum = 100;
                            _progDialog.Initialise();
                            _progDialog.Show();
                            Application.DoEvents();
                            bool learned = ((IToolKitPrediction)_predManager).toolkitLearnFromFile(fileNameDialog.sFileName, fileNameDialog.sFileDescription, learnTexts, _settings.Prediction.SpellCheckBeforeLearn);
                            // After learning, the bank list is read again and the first entry
                            // whose name equals the chosen file name is marked in use.
                            predFiles = _predManager.optGetAllPRDfiles();
                            for (int j = 0; j < predFiles._FileInfo.Count; j++)
                            {
                                if (predFiles._FileInfo[j].ToString() == fileNameDialog.sFileName)
                                {
                                    predFiles._InUse[j] = true;
                                    break;
                                }
                            }
                            _progDialog.Close();
                            if (!learned)
                            {
                                new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                    MessageText = "An error has occurred and the prediction word bank has failed to be created.",
                                    WindowTitle = _settings.ApplicationTitle
                                }.ShowDialog();
                            }
                            else
                            {
                                new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                    MessageText = "The new prediction word bank has been created and saved in your User Settings folder.\nThis prediction word bank has been turned on and is ready for use.",
                                    WindowTitle = _settings.ApplicationTitle
                                }.ShowDialog();
                            }
                            fileNameDialog.Close();
                        }
                        ((IPredictOptions)_predManager).optApplyPredFilesInUse(predFiles);
                        break;
                    case "WordBanks":
                        InitialisePredictionManager();
                        OpenWordBanksWindow();
                        break;
                    case "SpeechOptions":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }

                        // Speech options also open when the Daisy dialog is the one on screen;
                        // activation of the read-the-web and collect-highlights features is passed
                        // in.
                        if (!_daisyDialogOpen && DialogsOnScreen()) {
                            return;
                        }
                        InitialiseOptionsPanels();
                        bool featureReadTheWeb = Activation.IsFeatureActivated(FEATURE.READ_THE_WEB);
                        bool featureCollectHighlights = Activation.IsFeatureActivated(FEATURE.COLLECT_HIGHLIGHTS);
                        IOptions.OpenSpeechOptions(_SpeechHookListener.SpeechManager, featureReadTheWeb, _licence.IsVirtualBuild, _licence.LocaleFromLocaleFolder, featureCollectHighlights);
                        _OptionsPanelOpened = true;
                        break;
                    case "RecogSwitchProfile":
                        // Speech recognition commands need OS major version 6 or higher and do
                        // nothing below it. Non-virtual builds create VistaSpeechRecognition once
                        // with the app bar handle as an int; virtual builds create VistaClientIPC
                        // once and call Initialise before every command.
                        if (System.Environment.OSVersion.Version.Major >= 6)
                        {
                            if (!_licence.IsVirtualBuild)
                            {
                                if ((speechRecognition == null))
                                {
                                    speechRecognition = new SpeechRecognition.VistaSpeechRecognition(_appbar.Handle.ToInt32(), _licence.Mobile, _licence.LocaleFromLocaleFolder);
                                }
                                speechRecognition.OpenSwitchProfile();
                            }
                            else
                            {
                                if ((speechRecognitionVirtual == null))
                                {
                                    speechRecognitionVirtual = new SpeechRecognition.VistaClientIPC(_licence.sVirtualExePath);
                                }
                                speechRecognitionVirtual.Initialise();
                                speechRecognitionVirtual.OpenSwitchProfile();
                            }
                        }
                        break;
                    case "RecogTrainProfile":
                        if (System.Environment.OSVersion.Version.Major >= 6)
                        {
                            if (!_licence.IsVirtualBuild)
                            {
                                if ((speechRecognition == null))
                                {
                                    speechRecognition = new SpeechRecognition.VistaSpeechRecognition(_appbar.Handle.ToInt32(), _licence.Mobile, _licence.LocaleFromLocaleFolder);
                                }
                                // The app bar handle is passed again on each call as the owner of
                                // the training window.
                                int profileWindowHandle = _appbar.Handle.ToInt32();
                                speechRecognition.OpenVoiceTraining(profileWindowHandle);
                            }
                            else
                            {
                                if ((speechRecognitionVirtual == null))
                                {
                                    speechRecognitionVirtual = new SpeechRecognition.VistaClientIPC(_licence.sVirtualExePath);
                                }
                                speechRecognitionVirtual.Initialise();
                                speechRecognitionVirtual.OpenVoiceTraining();
                            }
                        }
                        break;
                    case "RecogOpenSpeechDict":
                        if (System.Environment.OSVersion.Version.Major >= 6)
                        {
                            if (!_licence.IsVirtualBuild)
                            {
                                if ((speechRecognition == null))
                                {
                                    speechRecognition = new SpeechRecognition.VistaSpeechRecognition(_appbar.Handle.ToInt32(), _licence.Mobile, _licence.LocaleFromLocaleFolder);
                                }
                                int dictWindowHandle = _appbar.Handle.ToInt32();
                                speechRecognition.OpenSpeechDictionary(dictWindowHandle);
                            }
                            else
                            {
                                if ((speechRecognitionVirtual == null))
                                {
                                    speechRecognitionVirtual = new SpeechRecognition.VistaClientIPC(_licence.sVirtualExePath);
                                }
                                speechRecognitionVirtual.Initialise();
                                speechRecognitionVirtual.OpenSpeechDictionary();
                            }
                        }
                        break;
                    case "RecogTrainMic":
                        if (System.Environment.OSVersion.Version.Major >= 6)
                        {
                            if (!_licence.IsVirtualBuild)
                            {
                                if ((speechRecognition == null))
                                {
                                    speechRecognition = new SpeechRecognition.VistaSpeechRecognition(_appbar.Handle.ToInt32(), _licence.Mobile, _licence.LocaleFromLocaleFolder);
                                }
                                int micWindowHandle = _appbar.Handle.ToInt32();
                                speechRecognition.OpenMicTraining(micWindowHandle);
                            }
                            else
                            {
                                if ((speechRecognitionVirtual == null))
                                {
                                    speechRecognitionVirtual = new SpeechRecognition.VistaClientIPC(_licence.sVirtualExePath);
                                }
                                speechRecognitionVirtual.Initialise();
                                speechRecognitionVirtual.OpenMicTraining();
                            }
                        }
                        break;
                    // Each highlighter colour accepts its renamed analytics tag, its internal tag
                    // and menu captions.
                    case "Yellow Highlighter":
                    case "StudyYellow":
                    case "Yellow highlight":
                    case "Highlight Yellow":
                        _hClass.StudySkillsHighlightYellow();
                        break;
                    case "Blue Highlighter":
                    case "StudyBlue":
                    case "Blue highlight":
                    case "Highlight Blue":
                        _hClass.StudySkillsHighlightBlue();
                        break;
                    case "Green Highlighter":
                    case "StudyGreen":
                    case "Green highlight":
                    case "Highlight Green":
                        _hClass.StudySkillsHighlightGreen();
                        break;
                    case "Pink Highlighter":
                    case "StudyPink":
                    case "Pink highlight":
                    case "Highlight Pink":
                        _hClass.StudySkillsHighlightPink();
                        break;
                    case "Clear Highlights":
                    case "Clear highlights":
                    case "StudyClear":
                    case "Erase Highlights":
                        _hClass.StudySkillsClearHighlight();
                        break;
                    case "Collect Highlights":
                    case "Collect highlights":
                    case "StudyCollect":
                        // Collecting needs a highlight in the current window; without one a modal
                        // "no highlights" message is shown and the click returns.
                        if (_hClass.StudySkillsIsHighlightInCurrentWindow())
                        {
                            // Bibliography, order and separator settings are converted to engine
                            // enums by name through ToString and Enum.Parse, so the enum names
                            // must match on both sides; a mismatch throws into the outer catch.
                            AppBarSettings.BibliographyFormat bibliography = (AppBarSettings.BibliographyFormat)Enum.Parse(typeof(AppBarSettings.BibliographyFormat), _settings.AppBar.Bibliography.ToString());
                            HighlightingEngine.HighlightOrderBy orderBy = (HighlightingEngine.HighlightOrderBy)Enum.Parse(typeof(HighlightingEngine.HighlightOrderBy), _settings.StudySkills.CollectOrder.ToString());
                            HighlightingEngine.StudySkillsColColorsSeparation colorSeparation = (HighlightingEngine.StudySkillsColColorsSeparation)Enum.Parse(typeof(HighlightingEngine.StudySkillsColColorsSeparation), _settings.StudySkills.ColorSeparator.ToString());
                            HighlightingEngine.StudySkillsColItemsSeparation itemSeparation = (HighlightingEngine.StudySkillsColItemsSeparation)Enum.Parse(typeof(HighlightingEngine.StudySkillsColItemsSeparation), _settings.StudySkills.HighlightSeparator.ToString());
                            HighlightingEngine.STUDYSKILLS_HIGHLIGHTCOLOR highlightColors = new HighlightingEngine.STUDYSKILLS_HIGHLIGHTCOLOR();
                            highlightColors.blnBlue = _settings.StudySkills.CollectBlueHighlight;
                            highlightColors.blnPink = _settings.StudySkills.CollectPinkHighlight;
                            highlightColors.blnYellow = _settings.StudySkills.CollectYellowHighlight;
                            highlightColors.blnGreen = _settings.StudySkills.CollectGreenHighlight;
                            // With all four colours switched off there is nothing to collect, so a
                            // message is shown and the click returns.
                            if (!_settings.StudySkills.CollectYellowHighlight && !_settings.StudySkills.CollectBlueHighlight && !_settings.StudySkills.CollectGreenHighlight && !_settings.StudySkills.CollectPinkHighlight)
                            {
                                new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                                    WindowTitle = ApplicationSettings.Instance.ApplicationTitle,
                                    MessageText = CommonControls.Resources.Instance.GetLocalizedValue("StudySkillsHighlightColorMessage")
                                }.Show();
                                return;
                            }
                            try
                            {
                                // An active pausable mask is paused during collection and resumed
                                // in finally, so it comes back even if collection throws; the
                                // resume condition is checked again at that point.
                                if (screenMasking != null && screenMasking.IsMaskOn && screenMasking.IsPausable)
                                {
                                    screenMasking.Pause();
                                }
                                _hClass.CollectHighlights(bibliography, _settings.StudySkills.MultiDocHighlighting, _settings.StudySkills.CollectYellowHighlight, _settings.StudySkills.CollectBlueHighlight, _settings.StudySkills.CollectGreenHighlight, _settings.StudySkills.CollectPinkHighlight, orderBy, colorSeparation, itemSeparation, highlightColors, false);
                            }
                            finally
                            {
                                if (screenMasking != null && screenMasking.IsMaskOn && screenMasking.IsPausable)
                                {
                                    screenMasking.Resume();
                                }
                            }
                            break;
                        }
                        new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog {
                            MessageText = CommonControls.Resources.Instance.GetLocalizedValue("VocabNoHighlightsFound"),
                            WindowTitle = _settings.ApplicationTitle
                        }.ShowDialog();
                        return;
                    case "WordCloud":
                        // ReadTheWeb is turned off first and ClickButton re-entered with
                        // WebHighlightChange, so screen reading and the temp Settings.ini follow
                        // the new setting.
                        if ((_settings.Speech.ReadTheWeb))
                        {
                            _hClass.WebHighlighting = false;
                            _settings.Speech.ReadTheWeb = false;
                            ClickButton("WebHighlightChange");
                        }
                        string selectedWordCloudText = string.Empty;
                        if ((_hClass.IsAnyTextSelected()))
                        {
                            selectedWordCloudText = _hClass.GetSelectionText(false);
                        }

                        CreateWordCloud wordCloudLocal = new CreateWordCloud();
                        // The prohibited word list is loaded into its shared instance only when
                        // empty; each new cloud then loads its filter from it.
                        if ((WordCloudFilteredWords.Instance.FilteredWord.Count == 0))
                        {
                            LoadWCProhibitedWords();
                        }
                        wordCloudLocal.LoadFilteredWords();
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }

                        // When another dialog is on screen the new cloud is never shown; otherwise
                        // any selected text is placed in it for editing.
                        if (DialogsOnScreen()) {
                            return;
                        } else if (!string.IsNullOrEmpty(selectedWordCloudText)) {
                            wordCloudLocal.EditSelectedText(selectedWordCloudText);
                        }

                        // The Closing handler is hooked before showing, and _wordCloudDialogOpen
                        // marks the cloud open.
                        wordCloudLocal.Closing += _cloud_Closing;
                        wordCloudLocal.Show();
                        _wordCloudDialogOpen = true;
                        break;
                    case "Word Cloud Options":
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }
                        if (DialogsOnScreen()) {
                            return;
                        }
                        InitialiseOptionsPanels();
                        IOptions.OpenWordCloudOptions();
                        _OptionsPanelOpened = true;
                        break;
                    case "Word Cloud Open":
                        CreateWordCloud wordCloud = new CreateWordCloud();
                        // The file dialog starts in the user folder, filtered to .twc files, and a
                        // chosen file is loaded into a new cloud object.
                        System.Windows.Forms.OpenFileDialog o = new System.Windows.Forms.OpenFileDialog();
                        o.InitialDirectory = ApplicationSettings.Instance.CurrentPath.UserPath;
                        o.Filter = "Jalnetro word cloud (*.twc)|*.twc";
                        if (o.ShowDialog() == DialogResult.OK && o.FileName != null) {
                            wordCloud.GetWordCloudData(o.FileName);
                        }
                        break;
                    default:
                        if (!_settings.Speech.ScreenReadingEnabled) {
                            _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.StopSpeech);
                        }
                        // Tags starting with "FF" run the fact finder on the rest of the tag, so
                        // "FFNews" calls DoFactFind("News"); any other unknown tag does nothing
                        // after speech handling.
                        if (!string.IsNullOrEmpty(ButtonTag) && ButtonTag.Length >= 2 && ButtonTag.Substring(0, 2) == "FF") {
                            string sOption = ButtonTag.Substring(2);
                            DoFactFind(sOption);
                        }
                        break;
                }

                #endregion
            } catch (Exception ex)
            {
                // Clearing these flags keeps a failure from leaving scanning or the screenshot
                // feature marked as in use.
                _scanningInProcess = false;
                _blnScreenShotInUse = false;
                System.Diagnostics.Trace.WriteLine("Error in method : " + ex.ToString());
            }
        }
    }
}
