/*
 * These members load user settings from a folder the user picks, check that folder's layout, and
 * react to settings changes at run time. When loading, the dialog only accepts a validated folder.
 * The loaded settings are read in and the dictionary, speller, prediction, spell dialog and
 * property controller objects are released. The files are then copied, the spelling file paths are
 * pointed at the resolved user folder, the settings are saved and the app bar is closed. Settings
 * change handlers send analytics strings and switch popup dictionary word monitoring, hot key
 * subscriptions and toolbar colours. A volume insertion handler closes windows and processes once
 * a path recorded in a temp file has disappeared.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;

using Dictionary_Application_Layer;
using Dictionary_Presentation_Layer;
using CommonControls;
using Jalnetro.ReadAndWrite.Licensing;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Diagnostics;
using Mind_Mapping.Property_Controller;
using Mind_Mapping.Property_Interfaces;
using System.Windows;
using Jalnetro_Presentation_Services;
using Jalnetro_Presentation_Services.Common_Dialogs;
using HighlightingEngine = Highlighter.FunctionBank;

namespace RW8
{
    public partial class AppBarListener
    {
        // Load settings into the application from a predefined folder
        private void LoadSettingsFromAlternateLocation()
        {
            // Network users are refused before the confirmation prompt, so nothing is loaded,
            // disposed or changed for them.
            if (ApplicationSettings.Instance.CurrentUserState.NetworkUser)
            {
                System.Windows.Forms.MessageBox.Show("Loading settings in a multiuser environment is not permitted.", "Multiuser Environment Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            // The box offers only Yes and No, so any answer other than No goes on to the folder
            // dialog.
            System.Windows.Forms.DialogResult d = System.Windows.Forms.MessageBox.Show("Loading settings will overwrite your current settings, are you sure you want to do this?", "Settings overwrite confirmation", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning);
            if (d == System.Windows.Forms.DialogResult.No)
            {
                return;
            }

            // The dialog method returns true only after ValidateFolder accepted the path.
            // Browser.SelectedPath is then the root folder that holds a PerUserData subfolder.
            if (SettingsFolderBrowserDialog())
            {
                //Copy all of the settings
                string SavedUserPath = ApplicationSettings.Instance.CurrentPath.UserPath;
                // The user path is read into SavedUserPath just before LoadSettings runs. The copy
                // below therefore targets the folder that was in effect before the load, whatever
                // the loaded settings contain.
                _storage.LoadSettings(Browser.SelectedPath + "\\PerUserData");

                // destroy subscriptions... they are recreated with the 'new' folder settings
                if (_dictionary != null)
                {
                    // The dictionary is set to null as well as disposed because CreateDictionary
                    // only builds a new one when the field is null. The next build then uses the
                    // repaired user path.
                    _dictionary.Dispose();
                    _dictionary = null;
                }

                if (_speller != null)
                {
                    _speller.Dispose();
                    _speller = null ;
                }
              

                // The field is cleared because TogglePopupDictionaryState and
                // ToggleWordSelectionMonitoring use a non-null dictionaryViewModel as a sign that
                // the full dictionary window is open.
                if (dictionaryViewModel != null)
                {
                    dictionaryViewModel.Window.Close();
                    dictionaryViewModel = null;
                }

                if (_predManager != null)
                {
                    _predManager.Dispose();
                    _predManager = null;
                }

                if (_SpellDialog != null)
                {
                    _SpellDialog.Dispose();
                    _SpellDialog = null;
                }

                // The property controller singleton is destroyed only when an instance exists.
                if (PropertyController.Instance != null)
                {
                    PropertyController.DestroySingletonInstance();
                }
                


                // Finalizers of the objects released above are made to run now, before
                // CopySettings overwrites the user folder's files.
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();

                //Copy the selected settings
                CopySettings(Browser.SelectedPath + "\\PerUserData", SavedUserPath, false);
               
                //Repair the folder path in any of the settings that need it
                RepairPaths();

                //Save the settings
                _storage.SaveSettings();

                // The loaded settings are not applied to the running objects, which have been torn
                // down. They take effect only after the app bar is closed and the program is
                // started again.
                System.Windows.Forms.MessageBox.Show("User Settings loaded, Read&Write will now shut down. New settings will be applied at next startup.", "Settings loaded", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                
                //Close Read&Write


                _appbar.Close();            }
        }
        // Repair the relative path of any settings that need doing
        // Resets the default locations for spelling and predictions
        private void RepairPaths()
        {

            // The user path is resolved again for this machine and user. Every spelling file
            // setting is then rebuilt from it, so no path copied from another folder survives. The
            // networkUser flag filled by ResolveUserPath is not read here.
            UserManager pathInfo = new UserManager();

            bool networkUser = false;

            string userPath = pathInfo.ResolveUserPath(ref networkUser);

            ApplicationSettings.Instance.CurrentPath.UserPath = userPath;

            // Other Paths that may need to be modified
            ApplicationSettings.Instance.Spelling.mainAdminCustomDicFileName = ApplicationSettings.Instance.CurrentPath.UserPath + "\\custom2.dic";
            // Each name is UserPath plus a backslash and a fixed file name. For example, a
            // UserPath of C:\Data\User gives C:\Data\User\auto.dic. These file names are among
            // those that ValidateFolder requires in PerUserData.
            ApplicationSettings.Instance.Spelling.mainAutoCorrectFileName = ApplicationSettings.Instance.CurrentPath.UserPath + "\\auto.dic";
            ApplicationSettings.Instance.Spelling.mainCacheFileName = ApplicationSettings.Instance.CurrentPath.UserPath + "\\cache.dic";
            ApplicationSettings.Instance.Spelling.mainCustomDicFileName = ApplicationSettings.Instance.CurrentPath.UserPath + "\\custom.dic";
            ApplicationSettings.Instance.Spelling.mainMapFileName = ApplicationSettings.Instance.CurrentPath.UserPath + "\\map.dic";
            ApplicationSettings.Instance.Spelling.optSpellLogFileName = ApplicationSettings.Instance.CurrentPath.UserPath + "\\" + "spellLog.txt";
            ApplicationSettings.Instance.Spelling.optCustomDicFileName = ApplicationSettings.Instance.CurrentPath.UserPath + "\\custom.dic";

            // NetworkUser is cleared no matter what ResolveUserPath reported.
            ApplicationSettings.Instance.CurrentUserState.NetworkUser = false;
        }
        // Show a browse for folders dialog and validate the folder selected
        private bool SettingsFolderBrowserDialog()
        {
            // A new browser is built on every call. The three handlers keep its OK button in step
            // with ValidateFolder while the user clicks through folders.
            Browser = new FolderBrowser();
            Browser.Initialized += new System.EventHandler(folderBrowser_Initialised);
            Browser.SelectionChanged += new SelectionChangedEventHandler(folderBrowser_SelectionChanged);
            Browser.ValidationFailed += new ValidationFailedEventHandler(folderBrowser_ValidationFailed);

            // The loop ends only when a validated folder is confirmed or the dialog is left
            // without OK. Each pass sets the options again and starts with OK disabled, so the
            // SelectionChanged handler must validate again before OK can be enabled.
            while (true)
            {
                Browser.Title = "Browse for Alternate Settings";
                Browser.StatusText = "Please select a " + _settings.ApplicationTitle + " Settings Folder";
                Browser.ResizeEnabled = false;
                Browser.InitialPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                Browser.NewDialogStyle = true;
                Browser.ShowEditBox = true;
                Browser.ValidateEditBox = true;
                Browser.NoNewFolderButton = true;
                Browser.IncludeFiles = false;
                Browser.RootPath = "";
                Browser.Filter.ApplyFilter = false;
                Browser.OkButtonEnabled = false;
                Browser.OkButtonText = "Load Settings";

                // OK with a valid folder breaks out of the loop. OK with an invalid folder shows
                // an error and opens the dialog again. Any other result returns false.
                if (System.Windows.Forms.DialogResult.OK == Browser.ShowDialog())
                {
                    if (ValidateFolder(Browser.SelectedPath))
                    {
                        break;
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("The selected path does not contain valid " + _settings.ApplicationTitle + " Settings format, please browse to a valid Settings folder", "Invalid Settings Folder", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        Browser.OkButtonEnabled = false;
                    }
                }
                else
                {
                    return false;
                }
            }

            // DoEvents processes pending window messages from the closed dialog before the
            // handlers are detached and true is returned.
            System.Windows.Forms.Application.DoEvents();
            System.GC.Collect();

            Browser.Initialized -= new System.EventHandler(folderBrowser_Initialised);
            Browser.SelectionChanged -= new SelectionChangedEventHandler(folderBrowser_SelectionChanged);
            Browser.ValidationFailed -= new ValidationFailedEventHandler(folderBrowser_ValidationFailed);

            return true;
        }
        // Check that the folder contains the expected settings folder and files
        private bool ValidateFolder(string FolderPath)
        {
            // Check that only a folder exists within the root folder
            DirectoryInfo rootFolder = new DirectoryInfo(FolderPath);
            // The root must hold exactly one subfolder. For example, a root holding both
            // PerUserData and Backup has two subfolders and fails. A missing or unreadable path
            // throws here; SelectionChanged catches that, but the call made after OK does not.
            DirectoryInfo[] folders = rootFolder.GetDirectories();
            
            if (folders.Length != 1)
                return false;

            // check the folder name ... this could be case sensitive
            if (folders[0].Name != @"PerUserData")
                return false;

            // Now check the contents of the correct folder
            DirectoryInfo settingsFolder = new DirectoryInfo(folders[0].FullName);            
            // The name test just above uses string !=, which is ordinal, so a folder named
            // perUserData is rejected. Only files at the top level of PerUserData are counted.
            FileInfo[] files = settingsFolder.GetFiles();
            
            // There should be 10 files, if there are less the folder is incorrect
            if (files.Length < 10)
                return false;

            // The names are collected so each required file can be found with Contains.
            // ArrayList.Contains uses string Equals, so a match is exact and case-sensitive. Apart
            // from the minimum count, nine names are checked, and any one missing rejects the
            // folder.
            ArrayList settingFiles = new ArrayList() ;
            
            foreach (FileInfo pFile in files)
            {
                settingFiles.Add(pFile.Name);
            }

            // Now check the actual files within the settings folder
            if (!settingFiles.Contains("auto.dic"))
                return false ;

            if (!settingFiles.Contains("cache.dic"))
                return false ;

            if (!settingFiles.Contains("custom2.dic"))
            {
                return false;
            }

            if (!settingFiles.Contains("custom.dic"))
            {
                return false;
            }

            if (!settingFiles.Contains("map.dic"))
            {
                return false;
            }

            if (!settingFiles.Contains("phon.dat"))
            {
                return false;
            }

            // The main settings file name comes from Storage.RWCurrentSettingsFileName, not a
            // literal, so this check follows whatever name Storage uses.
            if (!settingFiles.Contains(Storage.RWCurrentSettingsFileName))
            {
                return false;
            }

            if (!settingFiles.Contains("spellLog.txt"))
            {
                return false;
            }

            if (!settingFiles.Contains("user.prd"))
            {
                return false;
            }

            return true;
        }

        //Function will check if MS Word is installed
        public bool WordInstalled()
        {
            // The result is true only when the Word.Application class key exists under
            // HKEY_CLASSES_ROOT. If the key is missing, a localized message is shown and false is
            // returned. If an exception occurs, it is only traced and false is returned with no
            // message.
            bool bWordPresent = false;

            try
            {

                // OpenSubKey returns null when the key is absent. The using block disposes the key
                // handle when it was opened.
                using (RegistryKey RWRegKey = Registry.ClassesRoot.OpenSubKey("Word.Application"))
                {
                    if (RWRegKey != null)
                    {
                        bWordPresent = true;
                    }
                    else
                    {
                        MessageBoxDialog wordProblem = new MessageBoxDialog();
                        wordProblem.WindowTitle = _settings.ApplicationTitle;
                        wordProblem.MessageText = Resources.Instance.GetLocalizedValue("VocabMicrosoftWordProblem");
                        wordProblem.ShowDialog();
                    }

                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in word installed: " + ex.Message);
            }

            return bWordPresent;

        }
        private bool _hClass_ScreenReadingCheck()
        {
            return ApplicationSettings.Instance.Speech.ScreenReadingEnabled;
        }
        /// <summary>
        /// Validation failures need no action, since OK stays disabled until a selection passes
        /// ValidateFolder.
        /// </summary>
        private void folderBrowser_ValidationFailed(object sender, ValidationFailedEventArgs e)
        {

        }

        /// <summary>
        /// OK starts disabled when the dialog is initialised, so the user cannot confirm a folder
        /// before one has been checked.
        /// </summary>
        private void folderBrowser_Initialised(object sender, EventArgs e)
        {
            Browser.OkButtonEnabled = false;
        }
        /// <summary>
        /// OK is enabled only for a non-empty path that passes ValidateFolder. An empty path, a
        /// failed check or any exception leaves it disabled.
        /// </summary>
        private void folderBrowser_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {

                if (e.Path.Length > 0)
                {
                    if (ValidateFolder(e.Path) == true)
                    {
                        Browser.OkButtonEnabled = true;
                    }
                    else
                    {
                        Browser.OkButtonEnabled = false;
                    }
                }
                else
                {
                    Browser.OkButtonEnabled = false;
                }
            }
            catch (Exception exc)
            {
                // disables Load Settings button if no 
                // USB stick currently plugged in
                Browser.OkButtonEnabled = false;

                // Only an exception whose message matches this exact text, including the trailing
                // CRLF, shows a dialog. Every other exception disables OK without a message.
                if (exc.Message.CompareTo("The device is not ready.\r\n") == 0)
                {
                    System.Windows.Forms.MessageBox.Show("The Specified Device is not ready, please insert a CD-ROM/Floppy Disk or select an active device.", "Selected Device Not Ready");
                }

                Browser.OkButtonEnabled = false;
            }
        }
        /// <summary>
        /// aMask is not used. Nothing happens once _StickRemoved is set, or when RWPath.dat is
        /// missing from the temp folder. Otherwise the path stored in that file is checked, and
        /// shutdown starts only when the file it names no longer exists.
        /// </summary>
        private void fNative_OnVolumeInserted(int aMask)
        {
            Trace.WriteLine("drive detected"); 
     
            if(!(this._StickRemoved))
			{
				Trace.WriteLine("Temp folder path " + Path.GetTempPath());
                string RWPRelativePath = Path.GetTempPath() + @"\RWPath.dat";
                string fileContents = string.Empty;
				
				if(File.Exists(RWPRelativePath))
				{
					// The content is trimmed so that a trailing newline or spaces do not become
					// part of the path checked with File.Exists.
					StreamReader pPaths = new StreamReader(RWPRelativePath);
					fileContents = pPaths.ReadToEnd().Trim();
					pPaths.Close();

					// Need to check for removal of USB stick by checking whether path saved in temporary file is still present on system.
					// If it is not then USB stick has been removed.
                    
                    if (!(File.Exists(fileContents)))
                    {
                        // The marker file is deleted and _StickRemoved is set before any dialog is
                        // shown, so later volume notices skip the whole shutdown.
                        File.Delete(RWPRelativePath);
                        Trace.WriteLine("fileContents does not exist : " + fileContents);

                        _StickRemoved = true;
                        // The server close call is made only when the OS major version is 6 or
                        // higher.
                        if (Environment.OSVersion.Version.Major >= 6)
                        {
                            _hClass.OpenOffice_CloseTHOpenOfficeServerEXE();
                        }
                        // The dialog only informs the user. Shutdown goes on after it closes
                        // whatever the user does.
                        MessageBoxDialog fileRemoved = new MessageBoxDialog();
                        fileRemoved.ShowExclamations();
                        fileRemoved.MessageText = "Please close Read&Write first before removing the USB that it runs from. Read&Write will now close.";
                        fileRemoved.WindowTitle = _settings.ApplicationTitle;
                        fileRemoved.ShowDialog();

                        //Do they have Adobe open i.e. are we supposed to close that too... they have to as PDF Aloud will be dead?
                        if (_blnPDFAloudHasBeenOpened)
                        {
                            // The reader window is found by its class name, first AcrobatSDIWindow
                            // and then AdobeAcrobat. When neither is found, hWnd stays zero and
                            // nothing is closed.
                            IntPtr hWnd = IntPtr.Zero;
                            uint processID = 0;
                            uint dwRes = 0;
                            //Note: Adobe Reader X and adobe acrobat 7 does not have title name as "Adobe Acrobat X Pro and Adobe Acrobat 7.0" but title name as "AcrobatSDIWindow"
                            hWnd = ImageUtilities.FindWindow("AcrobatSDIWindow", null);//To capture acrobat reader version X
                            if (hWnd == IntPtr.Zero)
                            {
                                hWnd = ImageUtilities.FindWindow("AdobeAcrobat", null);
                            }

                            try
                            {
                                if (hWnd != IntPtr.Zero)
                                {
                                    MessageBoxDialog AdobeWorkaroundMessage = new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog();
                                    AdobeWorkaroundMessage.MessageText = "Adobe Reader has been opened with " + _settings.ApplicationTitle + ".\nIt will now close as PDF Aloud cannot function with " + _settings.ApplicationTitle + " closed.";
                                    AdobeWorkaroundMessage.WindowTitle = _settings.ApplicationTitle;
                                    AdobeWorkaroundMessage.ShowDialog();

                                    // WM_CLOSE is sent once and the process is opened. If the
                                    // process handle is valid, WM_CLOSE is sent again and the code
                                    // waits up to 1000 ms. The process is terminated only if its
                                    // exit code is still STILL_ACTIVE.
                                    SendMessage((uint)hWnd, WM_CLOSE, 0, 0);//closing adobe window
                                    GetWindowThreadProcessId(hWnd, ref processID);
                                    IntPtr hProc = OpenProcess(2035711, false, processID);
                                    if (hProc != IntPtr.Zero)
                                    {
                                        SendMessage((uint)hWnd, WM_CLOSE, 0, 0);
                                        WaitForSingleObject(hProc, 1000);
                                        GetExitCodeProcess(hProc, out dwRes);

                                        if (dwRes == STILL_ACTIVE)
                                        {
                                            TerminateProcess((int)hProc, 0);
                                        }
                                    }
                                }
                            }
                            catch (Exception adobeClosingMessage)
                            {
                                Trace.WriteLine("Error in method: " + adobeClosingMessage.ToString());
                            }
                        }

                        try
                        {
                            // Only the first process named Property Controller is killed. Any
                            // exception from the lookup or kill falls back to
                            // RemotingRegistrar.KillPropertyControllerProcess.
                            Process[] propertyControllerProcesses = Process.GetProcessesByName("Property Controller");
                            foreach (Process p in propertyControllerProcesses)
                            {
                                if (p.ProcessName == "Property Controller")
                                {
                                    p.Kill();
                                    break;
                                }
                            }
                        }
                        catch
                        {
                            RemotingRegistrar.KillPropertyControllerProcess();
                        }

                        try
                        {
                            // Every window except the main one is closed first, and the main
                            // window is closed last. Any exception is shown in a message box, and
                            // the process kill below still runs.
                            foreach (Window pwindow in System.Windows.Application.Current.Windows)
                            {
                                if (!pwindow.Equals(System.Windows.Application.Current.MainWindow))
                                {
                                    pwindow.Close();
                                }
                            }

                            System.Windows.Application.Current.MainWindow.Close();

                        }
                        catch (Exception exc)
                        {
                            System.Windows.Forms.MessageBox.Show("Error in method: " + exc.ToString());
                        }

                        try
                        {
                           // The first process named ReadAndWrite is killed. Any failure is
                           // swallowed.
                           foreach (Process p in Process.GetProcessesByName("ReadAndWrite"))
                            {
                                //Now double check the process that was closed is indeed ReadAndWrite
                                if (p.ProcessName == "ReadAndWrite")
                                {
                                    //Kill this process
                                    p.Kill();
                                    break;
                                }
                            }
                        }
                        catch
                        {
                            //Could not close the process
                        }
                    }
				}
			}
        }
        /// <summary>
        /// The SelectedWordChanged subscription is added on every call, so more than one call would
        /// add the handler more than once.
        /// </summary>
        private void InitialisePopupDictionary()
        {
            _hClass.SelectedWordChanged += new HighlightingEngine.SelectedWordChange(_hClass_SelectedWordChanged);

            // toggle popup dialog on or off depending on its current state (in the settings object)
            TogglePopupDictionaryState();
        }
        /// <summary>
        /// Only PopupDictionary and WebDictionary send a value. Other names send an empty value
        /// after the last dash. For example, PopupDictionary set to true sends "PopupDictionary -
        /// Selected - True". Every change then calls TogglePopupDictionaryState.
        /// </summary>
        private void Dictionary_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            string value = string.Empty;
            switch (e.PropertyName)
            {
                case "PopupDictionary":

                    value = _settings.Dictionary.PopupDictionary.ToString();

                    break;
                case "WebDictionary":
                    value = _settings.Dictionary.WebDictionary.ToString();

                    break;
            }
            Analytics.Analytics.Send(e.PropertyName + " - " + Analytics.Analytics.EventAction.Selected.ToString() + " - " + value, 1);
            TogglePopupDictionaryState();
        }
        /// <summary>
        /// The dictionary is made sure to exist and its mode is set. The mini dictionary is created
        /// once. Word monitoring stays on while the popup is enabled or either dictionary view
        /// model exists, and the popup is hidden while the full dictionary window is open.
        /// </summary>
        private void TogglePopupDictionaryState()
        {
            InitialiseDictionary();

            if (_miniDictionary == null)
            {
                // The mini dictionary is built only when the field is null, so the RunFactFinder
                // handler is attached once. It keeps the _dictionary instance that existed when it
                // was built.
                _miniDictionary = MiniDictionaryPresenter.GetInstance(_dictionary);
                _miniDictionary.RunFactFinder += new RunFactFind(frmTextEntry_RunFactFinder);
            }

            _miniDictionary.Enabled = _settings.Dictionary.PopupDictionary;

            if ((_miniDictionary.Enabled) || (dictionaryViewModel != null) || (pictureDictionaryViewModel != null))
            {
                _hClass.MonitorForSelectedWord();

                if (dictionaryViewModel != null)
                {
                    _miniDictionary.Hide();
                }
            }
            else
            {
                _hClass.UnMonitorForSelectedWord();
            }
        }
        /// <summary>
        /// Word monitoring is switched back on after a scan, under the same conditions that allowed
        /// ScanStarted to switch it off.
        /// </summary>
        public void ScanCompleted()
        {
            ToggleWordSelectionMonitoring(true);
        }

        public void ScanStarted()
        {
            ToggleWordSelectionMonitoring(false);
        }
        /// <summary>
        /// When no consumer is active, that is when the popup is off or missing and both view
        /// models are null, the monitoring state is left as it is.
        /// </summary>
        private void ToggleWordSelectionMonitoring(bool enable)
        {
            // enable / disable the popup dialog while a scan is being performed
            // to avoid it getting confused when WordSelected is still enabled
            if ((_miniDictionary != null &&_settings.Dictionary.PopupDictionary) || (dictionaryViewModel != null) ||(pictureDictionaryViewModel != null))
            {
                if (enable)
                {
                    _hClass.MonitorForSelectedWord();
                }
                else
                {
                    _hClass.UnMonitorForSelectedWord();
                }
            }
        }
        /// <summary>
        /// DictionaryType 0 maps to Full, 1 to Children and 2 to Simple. Any other value, such as
        /// 7, falls back to Full. The mode is set again on every toggle even when the dictionary
        /// already exists.
        /// </summary>
        private void InitialiseDictionary()
        {
            CreateDictionary();

            switch (_settings.Dictionary.DictionaryType)
            {
                case 0:
                    _dictionary.CurrentMode = Dictionary.AvailableSearchModes.Full;
                    break;
                case 1:
                    _dictionary.CurrentMode = Dictionary.AvailableSearchModes.Children;
                    break;
                case 2:
                    _dictionary.CurrentMode = Dictionary.AvailableSearchModes.Simple;
                    break;
                default:
                    _dictionary.CurrentMode = Dictionary.AvailableSearchModes.Full;
                    break;
            }
        }
        /// <summary>
        /// The dictionary is built lazily and only once. For example, a UserPath of C:\U gives the
        /// custom cache C:\U\custom.xml, and the data folder is THDict inside the locale folder.
        /// </summary>
        private void CreateDictionary()
        {
            if (_dictionary == null)
            {
                string sLocaleFolder = _storage.sLocaleFolderPath;

                string sPathForCustomCache = _settings.CurrentPath.UserPath + "\\custom.xml";

                _dictionary = new Dictionary(sPathForCustomCache, Path.Combine(sLocaleFolder, "THDict"));
            }
        }
        /// <summary>
        /// Each call adds another set of handlers, so repeated calls would fire each handler more
        /// than once. AppBar and ScreenshotReader share Settings_PropertyChanged, so property names
        /// from both arrive in one switch.
        /// </summary>
        private void RegisterForSettingsChanges()
        {
            _settings.Speech.PropertyChanged += new PropertyChangedEventHandler(Speech_PropertyChanged);
            _settings.Speech.PronunciationItems.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(PronunciationItems_CollectionChanged);
            _settings.Speech.PronunciationItemChanged += new EventHandler(Speech_PronunciationItemChanged);
            _settings.Dictionary.PropertyChanged += new PropertyChangedEventHandler(Dictionary_PropertyChanged);
            _settings.AppBar.PropertyChanged += new PropertyChangedEventHandler(Settings_PropertyChanged);
            _settings.ScreenshotReader.PropertyChanged += new PropertyChangedEventHandler(Settings_PropertyChanged);
            _settings.Scanning.PropertyChanged += new PropertyChangedEventHandler(Scanning_PropertyChanged);
            _settings.Prediction.PropertyChanged += new PropertyChangedEventHandler(Prediction_PropertyChanged);
            _settings.Spelling.PropertyChanged += new PropertyChangedEventHandler(Spelling_PropertyChanged);
            _settings.VoiceNote.PropertyChanged += new PropertyChangedEventHandler(VoiceNote_PropertyChanged);
        }
        /// <summary>
        /// Only InsertInDoc reports its value. Any other property is sent with "-".
        /// </summary>
        private void VoiceNote_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string value = "-";
            if (e.PropertyName == "InsertInDoc")
            {
                value = _settings.VoiceNote.InsertInDoc.ToString();
            }
            Analytics.Analytics.Send(e.PropertyName + " - " + Analytics.Analytics.EventAction.Selected.ToString() + " - " + value, 1);
        }
        /// <summary>
        /// The SpeakOnHover name reads SpeakSpellingOnHover. Only ShowCheckIt also changes
        /// behaviour, through HandleCheckItSettingToggle. Names not listed are sent with "-".
        /// </summary>
        private void Spelling_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            string value = "-";

                switch (e.PropertyName)
                {
                    case "OrderByContext":

                        value = _settings.Spelling.OrderByContext.ToString();

                        break;
                    case "RightClickMSWord":

                        value = _settings.Spelling.RightClickMSWord.ToString();

                        break;
                    case "ShowCheckIt":
                        
                        value = _settings.Spelling.ShowCheckIt.ToString();
                        HandleCheckItSettingToggle(_settings.Spelling.ShowCheckIt);

                        break;
                    case "SpeakOnHover":

                        value = _settings.Spelling.SpeakSpellingOnHover.ToString();
                        
                        break;
                }
                Analytics.Analytics.Send(e.PropertyName + " - " + Analytics.Analytics.EventAction.Selected.ToString() + " - " + value, 1);
        }
        /// <summary>
        /// Turning the setting off stops CheckIt only if it is running. Turning it on closes the
        /// spelling window only if that window is loaded.
        /// </summary>
        private void HandleCheckItSettingToggle(bool checkItEnabled)
        {
            if (checkIt != null && checkIt.IsOn && !checkItEnabled)
            {
                // Turn CheckIt off when the feature is disabled in settings (only if we are not in the settings page
                // and the checkit window is hidden.
                checkIt.Stop(true);
            }
            if (spellingViewModel != null && spellingViewModel.Window.IsLoaded && checkItEnabled)
            {
                //Close the spelling view window if checkit setting is on.
                (spellingViewModel.Window).Close();

            }
        }
        /// <summary>
        /// Only UseSpellingForPredictions causes a change. Other prediction properties are neither
        /// acted on nor sent to analytics.
        /// </summary>
        private void Prediction_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "UseSpellingForPredictions")
                UpdatePredictions(true);
        }
        /// <summary>
        /// The case labels match property names exactly, including lower case colormode and dpi.
        /// Unlisted names keep the "-" value.
        /// </summary>
        private void Scanning_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            string value = "-";
            switch (e.PropertyName)
            {
                case "ADF":
                    value = _settings.Scanning.ADF.ToString();

                    break;
                case "Countdown":
                    value = _settings.Scanning.Countdown.ToString();

                    break;
                case "CoverFirstPage":
                    value = _settings.Scanning.CoverFirstPage.ToString();

                    break;
                case "colormode":
                    value = _settings.Scanning.colormode.ToString();

                    break;
                case "CountdownInterval":
                    value = _settings.Scanning.CountdownInterval.ToString();

                    break;
                case "DeviceName":
                    value = _settings.Scanning.DeviceName.ToString();

                    break;
                case "dpi":
                    value = _settings.Scanning.DPI.ToString();

                    break;
                case "Duplex":
                    value = _settings.Scanning.Duplex.ToString();

                    break;
                case "EnableWeb":
                    value = _settings.Scanning.EnableWeb.ToString();

                    break;
                case "EnableEpub":
                    value = _settings.Scanning.EnableEpub.ToString();

                    break;
                case "HideInterface":
                    value = _settings.Scanning.HideInterface.ToString();

                    break;
                case "MSWordRetainFormat":
                    value = _settings.Scanning.MSWordRetainFormat.ToString();

                    break;
                case "Multipage":
                    value = _settings.Scanning.Multipage.ToString();

                    break;
                case "PdfTextOnly":
                    value = _settings.Scanning.PdfTextOnly.ToString();

                    break;
                case "ScanOutputType":
                    value = _settings.Scanning.ScanOutputType.ToString();

                    break;
                case "ShowCameras":
                    value = _settings.Scanning.ShowCameras.ToString();

                    break;
            }
            // Boolean text is swapped before sending: False becomes On and True becomes Off,
            // ignoring case. For example, Duplex set to true sends "Duplex - Selected - Off".
            // Non-boolean values such as a DPI number pass through unchanged.
            if (value.ToLower() == "false")
                value = "On";
            else if (value.ToLower() == "true")
                value = "Off";
            Analytics.Analytics.Send(e.PropertyName + " - " + Analytics.Analytics.EventAction.Selected.ToString() + " - " + value, 1);
        }
        /// <summary>
        /// The feature name and status are forwarded as given to UpdateHotkeySubscription.
        /// </summary>
        public void FeatureChanged(string FeatureName, bool status)
        {          
            UpdateHotkeySubscription(FeatureName, status);
        }
        /// <summary>
        /// The exact names DockType and Width return without analytics. Other names containing
        /// DockType are handled in the default branch, and names matching no rule are sent with
        /// "-".
        /// </summary>
        private void Settings_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            string value = "-";
            switch (e.PropertyName)
            {
                case "DockType":
                case "Width":
                    return;
                case "IconSize":
                    value = _settings.AppBar.ToolbarIconSize.ToString();
                    break;
                case "RunOnStartUp":
                    value = _settings.AppBar.RunOnStartUp.ToString();
                    // Changing RunOnStartUp also calls LaunchOnStartUp.
                    LaunchOnStartUp();
                    break;
                case "ShowText":
                    value = _settings.AppBar.ShowText.ToString();
                    break;
                case "optToolbarBackColour":
                    value = GetToolbarColor(_settings.AppBar.optToolbarBackColour.ToString());
                    SetToolbarColor(_settings.AppBar.optToolbarBackColour);
                    break;
                case "ToolbarIconSet":
                    value = _settings.AppBar.ToolbarIconSet.ToString();
                    break;
                case "CaptureBy":
                    value = _settings.ScreenshotReader.CaptureBy.ToString();
                    break;
                case "ScreenshotTo":
                    value = _settings.ScreenshotReader.ScreenshotTo.ToString();
                    break;
                case "AppendToMsWordDoc":
                    value = _settings.ScreenshotReader.AppendToMsWordDoc.ToString();
                    break;
                case "UseWorkplaceTheme":
                    UpdateToolbar();
                    value = _settings.AppBar.UseWorkplaceTheme.ToString();
                    break;
                case "WorkplaceToolbarTheme":
                    value = GetToolbarColor(_settings.AppBar.WorkplaceTheme.ToString());
                    SetToolbarColor(_settings.AppBar.WorkplaceTheme);
                    break;
                case "ExamMode":
                    // With exam mode on, all hot keys are unsubscribed first. Then every
                    // HotKeyItem is resubscribed or unsubscribed according to CanHkBeUsed,
                    // whichever way the flag was switched.
                    if (ApplicationSettings.Instance.AppBar.ExamMode == true)
                    {
                        //If exam mode is on, disable hotkeys
                        UnsubscribeHotkeys(false);
                    }

                    //Go through each feature and reset the hotkey subscription it they are currently enabled
                    HotKeyItem[] hkItems = _settings.AppBar.HotKeyItems;
                    for (int i = 0; i < hkItems.Length; i++)
                    {
                        HotKeyItem sItem = hkItems[i];
                        bool canUse = CanHkBeUsed(sItem.sFunction, "");
                        UpdateHotkeySubscription(sItem.sFunction, canUse);
                    }
                    break;
                default:
                    //Check for Dock Location Settings
                    if (e.PropertyName.Contains("DockType") == true)
                    {
                        // The text after the first dash is trimmed and mapped to a dock side. For
                        // example, "DockType - 2" becomes "DockType - Right". Replace changes
                        // every occurrence of the digit in the name. A code such as 4 keeps the
                        // raw name. A name with no dash throws on sSplitter[1]; the catch then
                        // breaks, and the general send below runs with "-".
                        string[] sSplitter = e.PropertyName.Split('-');

                        try
                        {
                            switch (sSplitter[1].Trim())
                            {
                                case "0":
                                    value = e.PropertyName.Replace("0", "Left");
                                    break;
                                case "1":
                                    value = e.PropertyName.Replace("1", "Top");
                                    break;
                                case "2":
                                    value = e.PropertyName.Replace("2", "Right");
                                    break;
                                case "3":
                                    value = e.PropertyName.Replace("3", "Bottom");
                                    break;
                                case "5":
                                    value = e.PropertyName.Replace("5", "Undocked");
                                    break;
                                default:
                                    value = e.PropertyName;
                                    break;
                            }

                            // The dock event is sent without a value part and returns early, so
                            // the swap and the general send below do not run.
                            Analytics.Analytics.Send(value + " - " + Analytics.Analytics.EventAction.Selected.ToString(), 1);
                            return;
                        }
                        catch (Exception)
                        {
                            break;
                        }//Wrong number format for location setting
                    }
                    break;
            }

            // Same text swap as the scanning handler: False is sent as On and True as Off. For
            // example, ShowText set to false sends "ShowText - Selected - On".
            if (value.ToLower() == "false")
                value = "On";
            else if (value.ToLower() == "true")
                value = "Off";

            Analytics.Analytics.Send(e.PropertyName + " - " + Analytics.Analytics.EventAction.Selected.ToString() + " - " + value , 1);
        }
        /// <summary>
        /// For each registered hot key, the map entry whose value matches sFunction, ignoring case
        /// and skipping keys that start with hidden_, gives an alternate id. A key matches on an
        /// exact Id or on its lower-cased Id equal to that map key. The handler is always removed
        /// before it is added again, so it is never attached twice. Only the first matching key is
        /// changed, and null keys are skipped.
        /// </summary>
        private void UpdateHotkeySubscription(string sFunction, bool state)
        {
            foreach (SystemHotkey.SystemHotkey key in _AllHotKeys)
            {
                string id = string.Empty;

                // Look up the translated setting name from the original name
                foreach (KeyValuePair<string, string> p in HotKeyFeatureMap)
                {
                    if (p.Value.ToLower() == sFunction.ToLower() && !p.Key.StartsWith("hidden_"))
                    {
                        id = p.Key;
                        break;
                    }
                }

                if (key != null)
                {
                    if (key.Id == sFunction || key.Id.ToLower() == id)
                    {
                        key.Pressed -= new SystemHotkey.SystemHotkey.HotKeyEventHandler(this.HotKey_Pressed);

                        if (state)
                        {
                            key.Pressed += new SystemHotkey.SystemHotkey.HotKeyEventHandler(this.HotKey_Pressed);
                        }
                        else
                        {
                            key.Pressed -= new SystemHotkey.SystemHotkey.HotKeyEventHandler(this.HotKey_Pressed);
                        }

                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The toolbar's theme flag and its colour are set together from the settings. The
        /// workplace theme colour is used when UseWorkplaceTheme is on, and the normal back colour
        /// otherwise.
        /// </summary>
        private void UpdateToolbar()
        {
            bool useWorkplaceTheme = _settings.AppBar.UseWorkplaceTheme;

            _toolbar.UseWorkplaceTheme = useWorkplaceTheme;
            SetToolbarColor(useWorkplaceTheme ? _settings.AppBar.WorkplaceTheme : _settings.AppBar.optToolbarBackColour);
        }
       
    }
}
