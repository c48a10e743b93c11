/*
 * Detects whether a PDF reader and its plug-in are installed by asking Windows which program opens
 * a sample check.pdf, and closes a launcher window it finds by class and title. It also loads the
 * property controller, sets up screen reading and applies the saved toolbar button group to the
 * toolbar. A separate prediction console process is started on demand and driven over redirected
 * standard input and output. Each message both ways is a JSON PredictionMessage whose Message
 * field holds Base64-encoded UTF-8 text. RegisterForTemplateMessage does the startup wiring: it
 * hooks highlighting-engine and speech-hook events, then calls the screen-reading, toolbar and
 * popup-dictionary set-up in a fixed order.
 */
using Mind_Mapping.Property_Controller;
using Mind_Mapping.Property_Interfaces;
using ScanningPresentation;
using Jalnetro.Components.Prediction;
using Jalnetro.ReadAndWrite.PropertyController;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using HighlightingEngine = Highlighter.FunctionBank;
namespace RW8
{
        #region AppBarListener
    public partial class AppBarListener : IAppBarListener, System.IDisposable, IScanningListener, Dictionary_Presentation_Layer.IPictureDictionaryListener, PredictionPresentation.IPredictionListener, CommonControls.ISpellingListener, CommonControls.IResourceStyleEditor, CommonControls.IPDFReaderController, TalkAndType.ISpeechListener, PredictionInterface.IPredictionProcessCommunicator
    {
        #region Methods
        /// <summary>
        /// Returns true only when the program associated with .pdf files has a
        /// plug_ins\jalnetro\pdfaloud.api file beside it. No association, a lookup error or any
        /// exception all give false.
        /// </summary>
        internal bool IsPdfAloudInstalled()
        {
            bool result = false;
            IntPtr ret = IntPtr.Zero;
            StringBuilder builder = new StringBuilder();
            string readerPath = "";
            int markerIndex = 0;
            int lastBackslashIndex = 0;
            try
            {
                // On a mobile licence the lookup runs against a copy of check.pdf in the temp
                // folder, copied from the startup folder only when the temp copy is missing. If
                // neither copy exists, ret stays IntPtr.Zero and only the switch below decides the
                // result.
                if (_licence.Mobile)
                {
                    string TempFolder = Path.GetTempPath();
                    if (File.Exists(TempFolder + @"\" + "check.pdf") == false && File.Exists(System.Windows.Forms.Application.StartupPath + @"\" + "check.pdf") == true)
                        File.Copy(System.Windows.Forms.Application.StartupPath + @"\" + "check.pdf", TempFolder + @"\" + "check.pdf");
                    if(File.Exists(TempFolder + @"\" + "check.pdf") == true)
                        ret = FindExecutable("check.pdf", TempFolder, builder);
                }
                else
                    ret = FindExecutable("check.pdf", System.Windows.Forms.Application.StartupPath, builder);

                // The FindExecutable result is compared with the ERROR_ constants, and values at
                // or above ERROR_FILE_SUCCESS count as success. On success the builder holds the
                // associated executable's path.
                switch ((int)ret)
                {
                    case ERROR_FILE_NO_ASSOCIATION:
                        readerPath = "no association";
                        break;
                    case ERROR_FILE_NOT_FOUND:
                        readerPath = "error";
                        break;
                    case ERROR_PATH_NOT_FOUND:
                        readerPath = "error";
                        break;
                    case ERROR_BAD_FORMAT:
                        readerPath = "error";
                        break;
                    default:
                        if ((int)ret >= ERROR_FILE_SUCCESS)
                        {
                            char cutMarker = '\u0001';
                            readerPath = builder.ToString();
                            markerIndex = readerPath.IndexOf(cutMarker);
                            if (markerIndex != -1)
                                readerPath = readerPath.Substring(0, markerIndex);
                            if (readerPath != "")
                            {
                                // The executable name is swapped for the plug-in path, for example
                                // C:\Apps\Reader\reader.exe becomes
                                // C:\Apps\Reader\plug_ins\jalnetro\pdfaloud.api. A path with no
                                // backslash gives LastIndexOf -1, so Substring throws and the
                                // catch returns false.
                                lastBackslashIndex = readerPath.LastIndexOf("\\");
                                readerPath = readerPath.Substring(0, lastBackslashIndex);
                                readerPath += "\\plug_ins\\jalnetro\\pdfaloud.api";
                                if (System.IO.File.Exists(readerPath) == true)
                                {
                                    result = true;
                                }
                            }
                        }
                        break;
                }

            }
            catch (System.Exception ex)
            {
                result = false;
                Trace.WriteLine("Error in method: " + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Returns "true" when the .pdf association names an Adobe program, and a user message when
        /// another program or no program is associated. It returns "" when the lookup fails, when
        /// there is no .pdf key under HKEY_CLASSES_ROOT, or on any exception. The temp-folder copy
        /// of check.pdf on mobile licences works as in IsPdfAloudInstalled.
        /// </summary>
        internal string IsAdobeInstalled()
        {
            IntPtr ret = IntPtr.Zero;
            StringBuilder builder = new StringBuilder();
            string sadobe = "";
            try
            {
                if (_licence.Mobile)
                {
                    string TempFolder = Path.GetTempPath();
                    if (File.Exists(TempFolder + @"\" + "check.pdf") == false && File.Exists(System.Windows.Forms.Application.StartupPath + @"\" + "check.pdf") == true)
                        File.Copy(System.Windows.Forms.Application.StartupPath + @"\" + "check.pdf", TempFolder + @"\" + "check.pdf");
                    if (File.Exists(TempFolder + @"\" + "check.pdf") == true)
                        ret = FindExecutable("check.pdf", TempFolder, builder);
                }
                else
                    ret = FindExecutable("check.pdf", System.Windows.Forms.Application.StartupPath, builder);
                switch ((int)ret)
                {
                    case ERROR_FILE_NOT_FOUND:
                        break;
                    case ERROR_PATH_NOT_FOUND:
                        break;
                    case ERROR_BAD_FORMAT:
                        break;
                    case ERROR_FILE_NO_ASSOCIATION:
                        // With no association, the message is returned only if a .pdf key exists
                        // in the registry. Without the key the method returns "", the same as for
                        // a lookup error.
                        RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(".pdf");
                        if (regKey == null)
                            break;
                        sadobe = "Please setup Adobe Acrobat or Reader as the default application for opening .pdf files in order to use PDF Aloud.";
                        break;
                    default:
                        if ((int)ret >= ERROR_FILE_SUCCESS)
                        {
                            // IndexOf(string) is case-sensitive here, so only a path containing
                            // "Adobe" with that exact casing counts as found.
                            if (builder.ToString().IndexOf("Adobe") != -1)
                                sadobe = "true";
                            else
                                sadobe = "Please setup Adobe Acrobat or Reader as the default application for opening .pdf files in order to use PDF Aloud.";
                        }
                        break;
                }

            }
            catch (System.Exception ex)
            {
                // An exception gives "", which callers cannot tell apart from the lookup-error
                // cases.
                sadobe = "";
                Trace.WriteLine("Error in method: " + ex.ToString());
            }

            return sadobe;
        }

        /// <summary>
        /// Closes a window found by its exact class and title by sending it WM_CLOSE, then writes
        /// an empty marker file in the temp folder. The file is written whether or not the window
        /// was found, and any failure is only traced.
        /// </summary>
        internal void CloseRWLauncherApplication()
        {
            try
            {
                IntPtr hWndRWLauncher = IntPtr.Zero;
                hWndRWLauncher = Jalnetro_Presentation_Services.ImageUtilities.FindWindow("ThunderRT6FormDC", "Processing ... Please Wait");
                if (hWndRWLauncher != IntPtr.Zero)
                    SendMessage((uint)(int)hWndRWLauncher, WM_CLOSE, 0, 0);
                string TempFolder = Path.GetTempPath();
                // The trailing separator is removed so that adding @"\" gives exactly one
                // backslash before the file name.
                if (TempFolder.Substring(TempFolder.Length - 1, 1) == @"\")
                    TempFolder = TempFolder.Substring(0, TempFolder.Length - 1);
                // StreamWriter creates the file or truncates an existing one, and closing it at
                // once leaves an empty file.
                StreamWriter outReg = new StreamWriter(TempFolder + @"\" + "~rw051208d.tmp");
                outReg.Close();

            }
            catch (System.Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex.ToString());
            }
        }

        /// <summary>
        /// Starts the system event logger and the property controller singleton, then subscribes to
        /// its events. This runs only for non-mobile licences when _canLoadPropertyController is
        /// set, and at most once. Errors are shown to the user in a message box.
        /// </summary>
        private void LoadPropertyController()
        {
            try
            {
                if (((_licence.Type != Jalnetro.ReadAndWrite.Licensing.Licence.LicenceType.Mobile)) && (_canLoadPropertyController == true))
                {
                    try
                    {
                        // The flag is set before the set-up calls, so if one of them throws, later
                        // calls skip loading and do not retry it.
                        if (!_PropertyControllerLoad)
                        {
                            _PropertyControllerLoad = true;
                            Jalnetro_Presentation_Services.Logging_Utilities.SystemEventLogger.InitialiseSystemEventLogger();
                            Mind_Mapping.Property_Controller.PropertyController.CreateSingletonInstance(ApplicationSettings.Instance.CurrentPath.UserPath);
                            RegisterForPropertyControllerEvents();
                        }
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show("Error in method : " + ex.ToString());
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error in method : " + ex.ToString());
            }
        }

        /// <summary>
        /// Creates a new wrapper and chains the events: the controller's WebHoverStateChanged goes
        /// to the wrapper, and the wrapper raises LocalWebHoverStateChanged, which reaches
        /// m_propertyControllerWrapper_LocalWebHoverStateChanged. PropertyController.Instance must
        /// already exist, which LoadPropertyController ensures.
        /// </summary>
        private void RegisterForPropertyControllerEvents()
        {
            m_propertyControllerWrapper = new PropertyControllerEventWrapper();
            PropertyController.Instance.WebHoverStateChanged += new WebHoverStateChangedDelegate(m_propertyControllerWrapper.OnWebHoverStateChanged);
            m_propertyControllerWrapper.LocalWebHoverStateChanged += new WebHoverStateChangedDelegate(m_propertyControllerWrapper_LocalWebHoverStateChanged);
        }

        private void UnRegisterFromPropertyControllerEvents()
        {
            // Does nothing when no wrapper is registered. Removing by a new delegate works because
            // delegates compare equal by target and method. Clearing the field lets
            // RegisterForPropertyControllerEvents wire a fresh wrapper later.
            if (m_propertyControllerWrapper != null)
            {
                // Each handler is removed from the event it was added to.
                m_propertyControllerWrapper.LocalWebHoverStateChanged -= new WebHoverStateChangedDelegate(m_propertyControllerWrapper_LocalWebHoverStateChanged);
                PropertyController.Instance.WebHoverStateChanged -= new WebHoverStateChangedDelegate(m_propertyControllerWrapper.OnWebHoverStateChanged);
                m_propertyControllerWrapper = null;
            }
        }

        /// <summary>
        /// Builds the ScreenReading object once, maps accessible role names to role types, and
        /// applies the saved read-item choices and the excluded windows. It enables reading only
        /// when the setting is on. _settings must already be set, because ResetScreenItemsToBeRead
        /// and the ReadTheWeb line read it.
        /// </summary>
        internal void InitialiseScreenReading()
        {

            try
            {

                // The guard is set first, so a failure partway through is traced and never
                // retried.
                if (!_blnHasBeenInitialised)
                {
                    _blnHasBeenInitialised = true;
                    // Ten role names fold into five role types, for example "list", "list item"
                    // and "combo box" all map to List. Roles is a value type, so each Add stores a
                    // boxed copy, and reusing the one local does not change earlier entries.
                    ArrayList roles = new ArrayList();

                    ScreenReading.Roles role;
                    role.RoleText = "list";
                    role.Type = ScreenReading.RoleTypes.List;
                    roles.Add(role);

                    role.RoleText = "list item";
                    role.Type = ScreenReading.RoleTypes.List;
                    roles.Add(role);

                    role.RoleText = "combo box";
                    role.Type = ScreenReading.RoleTypes.List;
                    roles.Add(role);

                    role.RoleText = "client";
                    role.Type = ScreenReading.RoleTypes.ButtonAndClient;
                    roles.Add(role);

                    role.RoleText = "push button";
                    role.Type = ScreenReading.RoleTypes.ButtonAndClient;
                    roles.Add(role);

                    role.RoleText = "menu";
                    role.Type = ScreenReading.RoleTypes.Menu;
                    roles.Add(role);

                    role.RoleText = "menu item";
                    role.Type = ScreenReading.RoleTypes.Menu;
                    roles.Add(role);

                    role.RoleText = "editable text";
                    role.Type = ScreenReading.RoleTypes.PaneAndText;
                    roles.Add(role);

                    role.RoleText = "pane";
                    role.Type = ScreenReading.RoleTypes.PaneAndText;
                    roles.Add(role);

                    role.RoleText = "Other";
                    role.Type = ScreenReading.RoleTypes.Other;
                    roles.Add(role);

                    // The read flags are applied before the AccessibleTextChanged handler is
                    // attached, so the first event already sees the saved choices.
                    _screenReading = new ScreenReading(roles);
                    ResetScreenItemsToBeRead();
                    _screenReading.AccessibleTextChanged += new ScreenReading.AccessibleEventHandler(_screenReading_AccessibleTextChanged);


                    // Windows are excluded by exact class name or exact title.
                    ArrayList invalidClasses = new ArrayList();
                    ArrayList invalidTitles = new ArrayList();
                    invalidClasses.Add("asr_rubywnd");
                    invalidTitles.Add("Scientific Calculator");
                    invalidTitles.Add("Standard Calculator");

                    _screenReading.ExcludedWindowClasses = invalidClasses;
                    _screenReading.ExcludedWindowTitles = invalidTitles;

                    if (_licence.Type != Jalnetro.ReadAndWrite.Licensing.Licence.LicenceType.Mobile)
                        _screenReading.CheckForMindMapperEvent += new ScreenReading.CheckForMindMapperDelegate(_screenReading_CheckForMindMapperEvent);

                    // This only turns reading on. When the setting is off, Enabled is left at
                    // whatever the ScreenReading constructor gave it.
                    if (ApplicationSettings.Instance.Speech.ScreenReadingEnabled)
                        _screenReading.Enabled = true;

                    _screenReading.Webhighlighting = _settings.Speech.ReadTheWeb;


                }

            }
            catch (System.Exception ex)
            {
                Trace.WriteLine("Error in method : " + ex.ToString());
            }
        }

        /// <summary>
        /// Copies each saved ScreenReadItem onto the matching ScreenReading flag, matching ItemName
        /// against the RoleTypes names with exact, case-sensitive comparison. Items matching no
        /// name are ignored, and if a name appears twice the later item wins. _screenReading must
        /// be non-null.
        /// </summary>
        private void ResetScreenItemsToBeRead()
        {
            foreach (ScreenReadItem item in _settings.Speech.ScreenReadItems)
            {
                if (item.ItemName == ScreenReading.RoleTypes.ButtonAndClient.ToString())
                {
                    _screenReading.ReadButtons = item.ReadItem;
                }
                else if (item.ItemName == ScreenReading.RoleTypes.List.ToString())
                {
                    _screenReading.ReadLists = item.ReadItem;
                }
                else if (item.ItemName == ScreenReading.RoleTypes.Menu.ToString())
                {
                    _screenReading.ReadMenus = item.ReadItem;
                }
                else if (item.ItemName == ScreenReading.RoleTypes.PaneAndText.ToString())
                {
                    _screenReading.ReadText = item.ReadItem;
                }
                else if (item.ItemName == ScreenReading.RoleTypes.Other.ToString())
                {
                    _screenReading.ReadOther = item.ReadItem;
                }
            }
        }
        /// <summary>
        /// These three methods pass straight through to the toolbar.
        /// </summary>
        public void SetButtonStatesForExamMode()
        {

            _toolbar.SetButtonStatesForExamMode();
        }

        public void HideSpecificFeaturesForLanguages()
        {
            _toolbar.HideSpecificFeaturesForLanguages();
        }

        public void SetupSpellCheckButtonState(bool ShowCheckIt)
        {
            _toolbar.SpellCheckButtonState(ShowCheckIt);

        }

        /// <summary>
        /// Only stores the two paths. Nothing here uses them.
        /// </summary>
        public void PassThoughCommandLineArgs(string userPath, string adminPath)
        {
            _userpath = userPath;
            _passedAdminPath = adminPath;
        }

        /// <summary>
        /// The width is raised by one and set back, leaving it unchanged. The only effect is
        /// whatever the appbar does when its width is assigned.
        /// </summary>
        public void InitialBarResize()
        {
            _appbar.Width = _appbar.Width + 1;
            _appbar.Width = _appbar.Width - 1;

        }
        #endregion

        #region Properties


        public Storage StorageProperty
        {
            get { return _storage; }
        }

        #endregion

        /// <summary>
        /// Reads the visible state of each button in the saved group named "All Features" and
        /// applies it to the toolbar, matching buttons by name. Any exception is traced and ends
        /// the method, possibly with some buttons already changed.
        /// </summary>
        internal void ApplyToolbarButtonGroup()
        {
            try
            {
                string savedButtonName = "";
                ArrayList buttonNames = new ArrayList(), buttonPositions = new ArrayList();

                // Buttons whose feature set is disabled get no entry, so saved settings for them
                // are skipped.
                for (int i = 0; i <= _toolbar.Count - 1; i++)
                {
                    if (_toolbar.getFeatureSetEnabled(i))
                    {
                        // Toolbar labels map to the names used in settings. For example, a "Spell
                        // Check" button at index 3 adds "spelling" to buttonNames and "spelling:3"
                        // to buttonPositions.
                        switch (_toolbar.getText(i))
                        {
                            case "Spell Check":
                                buttonNames.Add("spelling");
                                buttonPositions.Add("spelling" + ":" + i.ToString());
                                break;
                            case "Prediction":
                                buttonNames.Add("prediction");
                                buttonPositions.Add("prediction" + ":" + i.ToString());
                                break;
                            case "Dictionary":
                                buttonNames.Add("dictionary");
                                buttonPositions.Add("dictionary" + ":" + i.ToString());
                                break;
                            case "Image Dictionary":
                                buttonNames.Add("image dictionary");
                                buttonPositions.Add("image dictionary" + ":" + i.ToString());
                                break;
                            case "Picture Dictionary":
                                buttonNames.Add("picture dictionary");
                                buttonPositions.Add("picture dictionary" + ":" + i.ToString());
                                break;
                            case "Word Wizard":
                                buttonNames.Add("word wizard");
                                buttonPositions.Add("word wizard" + ":" + i.ToString());
                                break;
                            case "Show":
                                buttonNames.Add("show homophones in ms word");
                                buttonPositions.Add("show homophones in ms word" + ":" + i.ToString());
                                break;
                            case "Sounds Like":
                                buttonNames.Add("get homophone suggestions");
                                buttonPositions.Add("get homophone suggestions" + ":" + i.ToString());
                                break;
                            case "Hide":
                                buttonNames.Add("hide homophones in ms word");
                                buttonPositions.Add("hide homophones in ms word" + ":" + i.ToString());
                                break;
                            case "Verb Checker":
                                buttonNames.Add("verb checker");
                                buttonPositions.Add("verb checker" + ":" + i.ToString());
                                break;
                            case "Calculator":
                                buttonNames.Add("calculator");
                                buttonPositions.Add("calculator" + ":" + i.ToString());
                                break;
                            case "Rewind":
                                buttonNames.Add("rewind speech");
                                buttonPositions.Add("rewind speech" + ":" + i.ToString());
                                break;
                            case "Play":
                                buttonNames.Add("speak current");
                                buttonPositions.Add("speak current" + ":" + i.ToString());
                                break;
                            case "Pause":
                                buttonNames.Add("pause speech");
                                buttonPositions.Add("pause speech" + ":" + i.ToString());
                                break;
                            case "Forward":
                                buttonNames.Add("fast forward speech");
                                buttonPositions.Add("fast forward speech" + ":" + i.ToString());
                                break;
                            case "Stop":
                                buttonNames.Add("stop speech");
                                buttonPositions.Add("stop speech" + ":" + i.ToString());
                                break;
                            case "Screenshot Reader":
                                buttonNames.Add("screenshot reader");
                                buttonPositions.Add("screenshot reader" + ":" + i.ToString());
                                break;
                            case "Speech Maker":
                                buttonNames.Add("speech maker");
                                buttonPositions.Add("speech maker" + ":" + i.ToString());
                                break;
                            case "Daisy Reader":
                                buttonNames.Add("daisy reader");
                                buttonPositions.Add("daisy reader" + ":" + i.ToString());
                                break;
                            case "Pronounce":
                                buttonNames.Add("pronunciation tutor");
                                buttonPositions.Add("pronunciation tutor" + ":" + i.ToString());
                                break;
                            case "Scan":
                                buttonNames.Add("scan text");
                                buttonPositions.Add("scan text" + ":" + i.ToString());
                                break;
                            case "Fact Finder":
                                buttonNames.Add("fact finder");
                                buttonPositions.Add("fact finder" + ":" + i.ToString());
                                break;
                            case "Fact Folder":
                                buttonNames.Add("fact folder");
                                buttonPositions.Add("fact folder" + ":" + i.ToString());
                                break;
                            case "Fact Mapper":
                                buttonNames.Add("fact mapper");
                                buttonPositions.Add("fact mapper" + ":" + i.ToString());
                                break;
                            case "Screen Masking":
                                buttonNames.Add("screen masking");
                                buttonPositions.Add("screen masking" + ":" + i.ToString());
                                break;
                            case "Speech Input":
                                buttonNames.Add("speech input");
                                buttonPositions.Add("speech input" + ":" + i.ToString());
                                break;
                            case "Translator":
                                buttonNames.Add("translator");
                                buttonPositions.Add("translator" + ":" + i.ToString());
                                break;
                            case "Yellow highlight":
                                buttonNames.Add("yellow highlight");
                                buttonPositions.Add("yellow highlight" + ":" + i.ToString());
                                break;
                            case "Blue highlight":
                                buttonNames.Add("blue highlight");
                                buttonPositions.Add("blue highlight" + ":" + i.ToString());
                                break;
                            case "Green highlight":
                                buttonNames.Add("green highlight");
                                buttonPositions.Add("green highlight" + ":" + i.ToString());
                                break;
                            case "Pink highlight":
                                buttonNames.Add("pink highlight");
                                buttonPositions.Add("pink highlight" + ":" + i.ToString());
                                break;
                            case "Clear highlights":
                                buttonNames.Add("clear highlights");
                                buttonPositions.Add("clear highlights" + ":" + i.ToString());
                                break;
                            case "Collect highlights":
                                buttonNames.Add("collect highlights");
                                buttonPositions.Add("collect highlights" + ":" + i.ToString());
                                break;
                            case "Vocabulary":
                                buttonNames.Add("vocabulary list");
                                buttonPositions.Add("vocabulary list" + ":" + i.ToString());
                                break;
                            case "Summary":
                                buttonNames.Add("summary");
                                buttonPositions.Add("summary" + ":" + i.ToString());
                                break;
                            case "Help":
                                buttonNames.Add("help");
                                buttonPositions.Add("help" + ":" + i.ToString());
                                break;
                            case "PDF Aloud":
                                buttonNames.Add("pdf aloud");
                                buttonPositions.Add("pdf aloud" + ":" + i.ToString());
                                break;
                            // Unlisted labels are used lower-cased as they are, so a "Read" button
                            // at index 7 gives "read" and "read:7".
                            default:
                                buttonNames.Add(_toolbar.getText(i).ToLower());
                                buttonPositions.Add(_toolbar.getText(i).ToLower() + ":" + i.ToString());
                                break;

                        }
                    }
                }

                // BinarySearch below needs buttonNames to be sorted with the same comparer. Names
                // from settings are lower-cased to match the lower-cased entries here.
                buttonNames.Sort();
                // Only the first group named "All Features", compared case-insensitively, is
                // applied, whatever name optToolbarButtonGroupNameCurrent holds. If no group
                // matches, no button changes and the toolbar is not realigned.
                foreach (ButtonGroupItem bgi in _settings.AppBar.ButtonGroupItems)
                {

                    if ("All Features".ToLower() == bgi.sButtonGroupName.ToLower())
                    {
                        foreach (ToolbarButtonItem tbi in bgi.ToolbarButtonGroupItems)
                        {
                            savedButtonName = "";
                            savedButtonName = tbi.sButtonName.ToLower();
                            // If two enabled buttons share a name, only the one with the lower
                            // index is changed, because the position search stops at the first
                            // match.
                            if (buttonNames.BinarySearch(savedButtonName) >= 0)
                            {
                                // The loop bound uses <= Count, so reaching buttonPositions[Count]
                                // throws and the whole method ends in the catch. When a name is
                                // found, the break exits earlier.
                                for (int idx = 0; idx <= buttonPositions.Count; idx++)
                                {
                                    string positionEntry = buttonPositions[idx].ToString();
                                    // The whole name before the colon must match, so "dictionary"
                                    // does not take the "picture dictionary" entry.
                                    if (positionEntry.StartsWith(savedButtonName + ":", StringComparison.Ordinal))
                                    {
                                        // Entries in buttonPositions have the form "name:index",
                                        // for example "spelling:3", and the number after the
                                        // colon is the toolbar button position.
                                        int buttonIndex = int.Parse(positionEntry.Split(':')[1]);
                                        _toolbar.setVisible(buttonIndex, tbi.blnIsVisible, false);
                                        break;
                                    }
                                }
                            }
                        }
                        // The toolbar is realigned once, after all visibility changes.
                        _toolbar.RelignAllButtons();
                        _toolbar.SetButtonTooltip("jalnetro", "Change Toolbar (Current toolbar: " + _settings.AppBar.optToolbarButtonGroupNameCurrent + ")");
                        break;
                    }
                }

            }
            catch (System.Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex.ToString());
            }
        }


        /// <summary>
        /// Starts the prediction child when needed for any command other than DISPOSE, waits for it
        /// to report running, and sends the language set-up after a fresh start or when the command
        /// is "SetLanguage". For other commands with the child already running, it sends nothing
        /// and returns without awaiting.
        /// </summary>
        private async Task InitialisePredictionProcess(string command = "")
        {
            // Ensure the process is created if not already
            if (!_predictionProcessRunning && command != "DISPOSE")
            {
                // CreatePredictionProcess starts the child on a worker thread and is not awaited.
                // _predictionProcessRunning is the only sign that startup has finished. A child
                // still starting for an earlier send is waited for, not started again.
                if (_predictionComponentProcess == null)
                    CreatePredictionProcess();

                // Up to 100 checks 50 ms apart, so the start-up wait lasts about five seconds at
                // most.
                for (int i = 0; i < 100; i++) // wait for the process to start
                {
                    if (_predictionProcessRunning) { break; }
                    await Task.Delay(50); // small delay to avoid busy-waiting
                }

                // If the child has not reported running by now, it is killed; its worker clears
                // the reference when it ends. The caller then sees no running process and drops
                // its message.
                if (!_predictionProcessRunning)
                {
                    Trace.WriteLine("InitialisePredictionProcess : _predictionProcessRunning = false ");
                    KillPredictionProcess();
                    return;
                }

                // The nested sends below find the child running, so their
                // InitialisePredictionProcess calls return at once and they write before the
                // caller's own command is written.
                command = "SetLanguage"; // if the process was just created, send the set language command as well
            }

            // need to set the language path to the directory that now has the language files in it, for example C:\Program Files (x86)\Jalnetro\Languages\Prediction\fr\1.1.0.8

            if (command == "SetLanguage")
            {
                // Only four UI languages map to prediction languages, for example nb-NO sends the
                // newest nb-NO folder path and then "nb". The path is sent even when it is "".
                switch (ApplicationSettings.Instance.AppBar.Language)
                {
                    case "da-DK":
                        SendMessageToPredictionProcess("SET_LANGFILES_PATH", GeneratePathToLangFilesPrediction(ApplicationSettings.Instance.AppBar.Language));
                        SendMessageToPredictionProcess("SET_LANGUAGE", Jalnetro.Components.Prediction.PredictionManager.SupportedPredictionLanguages.da.ToString());
                        break;
                    case "nb-NO":
                        SendMessageToPredictionProcess("SET_LANGFILES_PATH", GeneratePathToLangFilesPrediction(ApplicationSettings.Instance.AppBar.Language));
                        SendMessageToPredictionProcess("SET_LANGUAGE", Jalnetro.Components.Prediction.PredictionManager.SupportedPredictionLanguages.nb.ToString());
                        break;
                    case "nn-NO":
                        SendMessageToPredictionProcess("SET_LANGFILES_PATH", GeneratePathToLangFilesPrediction(ApplicationSettings.Instance.AppBar.Language));
                        SendMessageToPredictionProcess("SET_LANGUAGE", Jalnetro.Components.Prediction.PredictionManager.SupportedPredictionLanguages.nn.ToString());
                        break;
                    case "sv-SE":
                        SendMessageToPredictionProcess("SET_LANGFILES_PATH", GeneratePathToLangFilesPrediction(ApplicationSettings.Instance.AppBar.Language));
                        SendMessageToPredictionProcess("SET_LANGUAGE", Jalnetro.Components.Prediction.PredictionManager.SupportedPredictionLanguages.sv.ToString());
                        break;
                    // Any other language sends DISPOSE to the running child. DISPOSE never starts
                    // a child.
                    default:
                        SendMessageToPredictionProcess("DISPOSE"); // Dispose of the process if the language is not supported
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the newest version subfolder of the prediction files for a language code, or ""
        /// when the language folder is missing or has no subfolders. The base folder is fixed.
        /// </summary>
        private string GeneratePathToLangFilesPrediction(string languageCode)
        {
            string basePath = @"C:\Program Files (x86)\Jalnetro\Languages\Prediction";
            string langDir = Path.Combine(basePath, languageCode);

            if (!Directory.Exists(langDir))
            {
                Trace.WriteLine("Prediction language folder does not exist: " + langDir);
                return "";
            }

            var versionDirs = Directory.GetDirectories(langDir);
            if (versionDirs.Length == 0)
            {
                Trace.WriteLine("No versions found in language folder: " + langDir);
                return "";
            }

            // Get the latest version folder by version number
            var latestVersionPath = versionDirs
                .OrderByDescending(p => new Version(Path.GetFileName(p)))
                .ToArray();

            return latestVersionPath[0]; // return the latest version path
        }

        /// <summary>
        /// The child starts from the prediction console executable in the application base folder.
        /// _predictionProcessRunning is true from the moment output reading begins until the child
        /// exits. When the child ends or Start throws, the finally block resets the flag, unhooks
        /// both handlers and clears the field, so the next send starts a new child.
        /// </summary>
        private async Task CreatePredictionProcess()
        {
            // The child is run and waited on inside Task.Run, so WaitForExit blocks a pool thread
            // and not the caller. The returned task finishes before the child has even started,
            // but the process object is set at once, so a second send does not start another.
            _predictionComponentProcess = new Process();
            Task.Run(() =>
            {
                try
                {
                    string exePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Jalnetro.Components.Prediction.Console.exe");

                    // Standard input carries commands to the child, and its standard output and
                    // error are read back as UTF-8 lines. No shell and no console window are used.
                    ProcessStartInfo startInfo = new ProcessStartInfo
                    {
                        FileName = exePath,
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        RedirectStandardInput = true,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        StandardOutputEncoding = Encoding.UTF8
                    };

                    // Handlers are attached before Start, and asynchronous reading begins only
                    // after Start, since a process must be started before reading can begin.
                    _predictionComponentProcess.OutputDataReceived += PredictionProcess_OutputDataReceived;
                    _predictionComponentProcess.ErrorDataReceived += PredictionProcess_ErrorDataReceived;
                    _predictionComponentProcess.StartInfo = startInfo;
                    _predictionComponentProcess.Start();

                    _predictionComponentProcess.BeginOutputReadLine();
                    _predictionComponentProcess.BeginErrorReadLine();

                    // The flag is set only after both streams are being read, so no command is
                    // written before output can be received.
                    _predictionProcessRunning = true;

                    _predictionComponentProcess.WaitForExit();
                }
                finally
                {
                    // This runs whether the child exits normally, is killed or fails to start.
                    _predictionProcessRunning = false;
                    _predictionComponentProcess.OutputDataReceived -= PredictionProcess_OutputDataReceived;
                    _predictionComponentProcess.ErrorDataReceived -= PredictionProcess_ErrorDataReceived;
                    _predictionComponentProcess = null;

                }

                // The closing trace runs on the WPF UI thread and blocks this worker until it
                // finishes, so Application.Current must still exist.
                System.Windows.Application.Current.Dispatcher.Invoke(() => {
                    Trace.WriteLine("CreatePredictionProcess : Process has closed ");
                });
            });
        }

        /// <summary>
        /// Runs for each line the child writes to standard output. Each line is a JSON
        /// PredictionMessage, and message types other than the two below are ignored. Any parse or
        /// handling error is traced on the UI thread.
        /// </summary>
        private void PredictionProcess_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(e.Data)) return;
            try
            {
                PredictionMessage message = JsonConvert.DeserializeObject<PredictionMessage>(e.Data);
                switch (message.Type)
                {
                    case "STATE_CHANGED": // State changed messages
                        // Message holds a PredictionEngineStates name. Loading shows the loading
                        // indicator, any other state hides it, and an unknown name makes
                        // Enum.Parse throw into the catch.
                        PredictionManager.PredictionEngineStates state = (PredictionManager.PredictionEngineStates)Enum.Parse(typeof(PredictionManager.PredictionEngineStates), message.Message);
                        if (state == PredictionManager.PredictionEngineStates.Loading)
                        {
                            if (predictionViewModel != null)
                                predictionViewModel.LoadingVisible = true;
                        }
                        else
                        {
                            if (predictionViewModel != null)
                                predictionViewModel.LoadingVisible = false;
                        }
                        break;
                    case "PREDICT": // Predictions messages
                        // Message is Base64 of UTF-8 JSON, so a payload of ["the","they"] is
                        // decoded back to a two-element array before the view model is updated.
                        string[] predictions = JsonConvert.DeserializeObject<string[]>(Encoding.UTF8.GetString(Convert.FromBase64String(message.Message)));
                        predictionViewModel?.UpdatePredictionsFromList(predictions);
                        break;
                }
            }
            catch (Exception exception)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    Trace.WriteLine("Error in method : " + exception.ToString());
                });
            }
        }

        /// <summary>
        /// Non-blank lines from the child's error stream are traced on the UI thread, and blank
        /// lines are dropped.
        /// </summary>
        private void PredictionProcess_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(e.Data)) return;

            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                Trace.WriteLine("Error in PredictionProcess_ErrorDataReceived: " + e.Data);
            });
        }

        /// <summary>
        /// Makes sure a child is running, then writes the command as one JSON line to its standard
        /// input. Callers cannot await this method. When no child is running after start-up, the
        /// message is traced and dropped.
        /// </summary>
        public async void SendMessageToPredictionProcess(string command, string data = "")
        {
            await InitialisePredictionProcess(command);
            if (_predictionComponentProcess == null || !_predictionProcessRunning)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    Trace.WriteLine("_predictionComponentProcess is null, or _predictionProcessRunning = false");
                });
                return;
            }
            try
            {
                // The data is UTF-8 then Base64, so command "SET_LANGUAGE" with data "nb" is
                // written as Type "SET_LANGUAGE" and Message "bmI=". An empty data string gives an
                // empty Message.
                string messageJson = JsonConvert.SerializeObject(new PredictionMessage
                {
                    Type = command,
                    Message = Convert.ToBase64String(Encoding.UTF8.GetBytes(data))
                });

                // Each message is one line, and Flush pushes it to the child at once so it can act
                // on it without waiting for more input.
                _predictionComponentProcess.StandardInput.WriteLine(messageJson);
                _predictionComponentProcess.StandardInput.Flush();
            }
            catch (Exception ex)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    Trace.WriteLine("Error sending message: " + ex.Message);
                });
                // A failed write marks the process as not running and kills the child; its worker
                // then clears the reference, so a later send starts a new child.
                _predictionProcessRunning = false;
                KillPredictionProcess();
            }
        }

        /// <summary>
        /// Kills the prediction child, if any. Its worker clears the reference when it ends.
        /// </summary>
        private void KillPredictionProcess()
        {
            try
            {
                _predictionComponentProcess?.Kill();
            }
            catch (InvalidOperationException)
            {
                // A child not started yet, or already exited, cannot be killed.
            }
        }

        /// <summary>
        /// Each call speaks the next predicted word, but only while the prediction window exists
        /// and is visible.
        /// </summary>
        internal void LoopPredictionSpeech()
        {
            if (_predWind != null && _predWind.Visible)
            {
                _predWind.SpeakNextPredWord();
            }
        }

        /// <summary>
        /// Does the main startup wiring: highlighting-engine and speech-hook events,
        /// speak-as-you-type flags, screen reading, toolbar, activation defaults, speller, hot keys
        /// and popup dictionary. One try block covers all of it, so an exception skips every later
        /// step. Each call adds every handler again, so a second call makes each handler run twice
        /// per event.
        /// </summary>
        internal void RegisterForTemplateMessage()
        {
            try
            {
                // Spelling server processes are ended before the highlighting engine is hooked up.
                Jalnetro.ReadAndWrite.CheckIt.CheckIt.KillSpellingServerProcesses();
                _hClass = HighlightingEngine.Instance;
                _hClass.MessageEvent += new HighlightingEngine.MessageDelegate(_hClass_MessageEvent);
                _hClass.DisplaySpellCheckWindow += new HighlightingEngine.RightClickSpellCheck(_hClass_DisplaySpellCheckWindow);
                _hClass.DisplayHomophoneWindow += new HighlightingEngine.RightClickHomophoneCheck(_hClass_DisplayHomophoneWindow);
                _hClass.FocusWindowChanged += new HighlightingEngine.SimpleDelegate(_hClass_FocusWindowChanged);
                _hClass.RemoveHighlightInWindow += new HighlightingEngine.SimpleDelegate(_hClass_RemoveHighlightInWindow);

                _settings = ApplicationSettings.Instance;

                // These flags are only switched on here. A setting that is off leaves the engine's
                // current value unchanged.
                if (_settings.Speech.SpeakAsIType)
                    _hClass.SpeakAsIType = true;
                if (_settings.Speech.SpeakOnEachSentence)
                    _hClass.SpeakOnEachSentence = true;
                if (_settings.Speech.SpeakOnEachWord)
                    _hClass.SpeakOnEachWord = true;
                if (_settings.Speech.SpeakOnEachLetter)
                    _hClass.SpeakOnEachLetter = true;

                _hClass.ScreenReadingCheck += new HighlightingEngine.CheckScreenReading(_hClass_ScreenReadingCheck);
                _hClass.SpellIgnoreNumbers += new HighlightingEngine.SpellingIgnoreWordsWithNumbers(_hClass_SpellIgnoreNumbers);
                _hClass.OfflineSpeechActivated += new HighlightingEngine.SimpleDelegate(OfflineSpeechActivated);


                // InitialiseScreenReading reads _settings, which must be assigned first, as it is
                // just above.
                if (ApplicationSettings.Instance.Speech.ScreenReadingEnabled)
                {
                    InitialiseScreenReading();
                }

                LoadToolbarSettings();

                // Activation defaults apply only to licence types other than Enterprise,
                // SchoolsSite and Market, and only on a first-time run. The option passed is false
                // only when _RWNotRunBefore is still set, and the flag is cleared afterwards, so
                // later calls pass true.
                if (_licence.Type != Jalnetro.ReadAndWrite.Licensing.Licence.LicenceType.Enterprise && _licence.Type != Jalnetro.ReadAndWrite.Licensing.Licence.LicenceType.SchoolsSite && _licence.Type != Jalnetro.ReadAndWrite.Licensing.Licence.LicenceType.Market)
                {
                    bool blnWriteActivatedOption = false;
                    if (!_RWNotRunBefore)
                        blnWriteActivatedOption = true;
                    if (Jalnetro.ReadAndWrite.Licensing.Activation.IsFirstTimeRun == true)
                    {
                        ApplyDefaultFeaturesFromActCode(blnWriteActivatedOption);
                    }
                    _RWNotRunBefore = false;
                }

                // The speller gets the storage object before the prohibited words are loaded into
                // that storage.
                _speller = SpellInterface.SpellingMain.GetInstance(_settings);
                _speller.StorageProperty = _storage;
                _storage.LoadProhibitedWords();

                ApplicationSettings.Instance.AppBar.PropertyChanged += new PropertyChangedEventHandler(AppBar_PropertyChanged);
                HotKeysInitialise();
                _hClass.HomophoneFontColor = (HighlightingEngine.HomophoneFontColorType)ConvertToEnum(typeof(HighlightingEngine.BackColors), _settings.Homophones.HighlightColour);

                _hClass.HighlightSpeechEvent += new HighlightingEngine.SpeechEvent(_hClass_HighlightSpeechEvent);
                _hClass.HighlightPlayEvent += new HighlightingEngine.SpeechPlayEvent(_hClass_HighlightPlayEvent);
                _hClass.WordTyped += new HighlightingEngine.SimpleDelegate(_hClass_WordTyped);
                _hClass.isThisAHomophone += new HighlightingEngine.HomophoneCheck(_hClass_isThisAHomophone);

                _SpeechHookListener = SpeechHookListener.Instance;
                _SpeechHookListener.OpenSpellDialogEvent += new SpeechHookListener.OpenSpellDialogDelegate(_SpeechHookListener_OpenSpellDialogEvent);
                _SpeechHookListener.WordTyped += new SpeechHookListener.SimpleDelegate(_SpeechHookListener_WordTyped);
                _SpeechHookListener.ScreenshotHightlightEvent += new SpeechHookListener.ScreenshotHighlightDelegate(_SpeechHookListener_ScreenshotHightlightEvent);
                _highContrast = System.Windows.Forms.SystemInformation.HighContrast;
                _SpeechHookListener.TextReaderOpenedMessage += new SpeechHookListener.delegTextReaderOpenedMessage(_SpeechHookListener_TextReaderOpenedMessage);
                // The speech hook uses whatever _dblDPIRatio holds at this moment, so that value
                // must already be set.
                _SpeechHookListener.DPIRatio = _dblDPIRatio;
                if (_settings.IsEnterprise)
                {
                    _hClass.EnterpriseCloseProgressWindow = true;
                }


                // The popup dictionary and the settings-change handlers are set up before
                // LaunchOnStartUp runs last.
                InitialisePopupDictionary();
                RegisterForSettingsChanges();

                LaunchOnStartUp();
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine("Error in method : " + ex.ToString());
            }
        }
    }

    #endregion AppBarListener
}
