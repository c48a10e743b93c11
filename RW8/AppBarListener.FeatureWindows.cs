using System;
using System.IO;
using System.Windows;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using TalkAndType;
using Microsoft.Win32;
using Dictionary_Presentation_Layer;
using PredictionPresentation;
using PredictionInterface;
using Jalnetro_Presentation_Services.Common_Dialogs;
using HighlightingEngine = Highlighter.FunctionBank;
using static Highlighter.FunctionBank;
using AnalyticsCapture = Highlighter_AppBar.AnalyticsCapture.AnalyticsCapture;
using ResearchWindowToolbar;
using System.ComponentModel;
using Jalnetro.ReadAndWrite.ScreenMasking;
using CommonControls;
using ScanningPresentation;
using ScreenShotDriver;
using Scanning.Ocr.Abstractions;

namespace RW8
{
   public partial class AppBarListener : IAppBarListener, IDisposable, IScanningListener, IPictureDictionaryListener, IPredictionListener, ISpellingListener, IResourceStyleEditor, IPDFReaderController, ISpeechListener, IPredictionProcessCommunicator
    {             
      

        /// <summary>
        /// The handler for the language chaged event.
        /// If the prediction window is alive, set the loading visible to true
        /// so that the user sees the "Loading..." text while it loads the language.
        /// </summary>
        private void GlobalEvents_LanguageSettingsChaged(PropertyChangedEventArgs e)
        {
            try
            {
                if (predictionViewModel != null)
                {
                    if (ApplicationSettings.Instance.AppBar.Language == "da-DK" || ApplicationSettings.Instance.AppBar.Language == "nb-NO" || ApplicationSettings.Instance.AppBar.Language == "nn-NO" || ApplicationSettings.Instance.AppBar.Language == "sv-SE")
                    {
                        predictionViewModel.LoadingVisible = true;
                    }
                }            
                InitialisePredictionProcess("SetLanguage");
            }
            catch (Exception)
            {               
                // Cannot do anything about this because we are managing a null object.
            }            
        }

        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            mainWindow = null;
            _toolbar.ChangeButtonToggleState(false, "Homophones", true);
        }

        
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _toolbar.ChangeButtonToggleState(false, "ResearchFolder", true);
            researchToolbarViewModel = null;
        }

        private void ViewModel_CollectHighlightsEvent(object sender, EventArgs e)
        {
            if (_hClass.StudySkillsIsHighlightInCurrentWindow())
            {
                global::AppBarSettings.BibliographyFormat biblio = (global::AppBarSettings.BibliographyFormat)Enum.Parse(typeof(global::AppBarSettings.BibliographyFormat), _settings.AppBar.Bibliography.ToString());
                HighlightOrderBy highlightOrderBy = (HighlightOrderBy)Enum.Parse(typeof(HighlightOrderBy), _settings.StudySkills.CollectOrder.ToString());
                StudySkillsColColorsSeparation colorSeparation = (StudySkillsColColorsSeparation)Enum.Parse(typeof(StudySkillsColColorsSeparation), _settings.StudySkills.ColorSeparator.ToString());
                StudySkillsColItemsSeparation itemSeparation = (StudySkillsColItemsSeparation)Enum.Parse(typeof(StudySkillsColItemsSeparation), _settings.StudySkills.HighlightSeparator.ToString());

                STUDYSKILLS_HIGHLIGHTCOLOR highlightColors = new STUDYSKILLS_HIGHLIGHTCOLOR();
                highlightColors.blnBlue = _settings.StudySkills.CollectBlueHighlight;
                highlightColors.blnPink = _settings.StudySkills.CollectPinkHighlight;
                highlightColors.blnYellow = _settings.StudySkills.CollectYellowHighlight;
                highlightColors.blnGreen = _settings.StudySkills.CollectGreenHighlight;

                if (!_settings.StudySkills.CollectYellowHighlight && !_settings.StudySkills.CollectBlueHighlight && !_settings.StudySkills.CollectGreenHighlight && !_settings.StudySkills.CollectPinkHighlight)
                {
                    MessageBoxDialog msg = new MessageBoxDialog();
                    msg.WindowTitle = ApplicationSettings.Instance.ApplicationTitle;
                    msg.MessageText = CommonControls.Resources.Instance.GetLocalizedValue("StudySkillsHighlightColorMessage");
                    msg.Show();
                    return;
                }

                STUDYSKILLS_COLORSEGMENT highlights = _hClass.CollectHighlightsForResearch(biblio, highlightOrderBy, _settings.StudySkills.MultiDocHighlighting, _settings.StudySkills.CollectYellowHighlight, _settings.StudySkills.CollectBlueHighlight, _settings.StudySkills.CollectGreenHighlight, _settings.StudySkills.CollectPinkHighlight, highlightOrderBy, colorSeparation, itemSeparation, highlightColors);

                if (highlights.sRangeText != null)
                {
                    AddHighlightsToResearchFolder(highlights);
                }
            }
            else
            {
                MessageBoxDialog msg = new MessageBoxDialog()
                {
                    MessageText = CommonControls.Resources.Instance.GetLocalizedValue("VocabNoHighlightsFound"),
                    WindowTitle = _settings.ApplicationTitle
                };
                msg.ShowDialog();
            }
        }


        private void AddHighlightsToResearchFolder(STUDYSKILLS_COLORSEGMENT researchHighlights)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string item in researchHighlights.sRangeText)
            {
                sb.AppendLine(item + "\n");
            }

            LoadPropertyController();
            AddHighlightsWaitCallback(sb.ToString());

        }

        private void ViewModel_DraggedTextEvent(object sender, EventArgs e)
        {
            ResearchFolderToolbarViewModel vm = (ResearchFolderToolbarViewModel)sender;
            string text = vm.DraggedText;

            if (Mind_Mapping.Property_Controller.PropertyController.Instance == null)
            {
                LoadPropertyController();
            }

            #region collect highlights or collect screenshot text

            if (String.IsNullOrEmpty(text))
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(AddClipboardWaitCallback));
            }
            else
            {
                Mind_Mapping.Property_Controller.PropertyController.Instance.AddDraggedText(text);
            }

            #endregion
        }

        private void ViewModel_OpenResearchFolderEvent(object sender, EventArgs e)
        {
			LoadPropertyController();
			Mind_Mapping.Property_Controller.PropertyController.Instance.DisplayPropertyBag();
        }
        private void ViewModel_OpenScreenshotReaderEvent(object sender, EventArgs e)
        {
            OpenScreenshotReader(true);
        }

        /// <summary>
        /// Grabs Screen image and opens Screenshot Reader
        /// </summary>
        private void OpenScreenshotReader(bool forResearch)
        {
            if (checkIt != null && checkIt.IsOn)
            {
                ShowMessage(CommonControls.Resources.Instance.GetLocalizedValue("CheckItSwithcOff"), _settings.ApplicationTitle);
                return;
            }

            if (_settings.Speech.ScreenReadingEnabled)
            {
                MessageBoxYesNo msgbox = new MessageBoxYesNo();
                msgbox.MessageText = CommonControls.Resources.Instance.GetLocalizedValue("ScreenshotScreenReadOff");
                msgbox.WindowTitle = _settings.ApplicationTitle;

                if (msgbox.ShowDialog() == DialogResult.Yes)
                {
                    _settings.Speech.ScreenReadingEnabled = false;

                    msgbox.Close();
                    msgbox.Dispose();

                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(1000);
                }
                else
                {
                    return;
                }
            }

            if (_ScreenShotDriver != null)
            {
                _ScreenShotDriver.Close();
            }

            string screenshotLanguage = _settings.AppBar.Language;
            var requestedEngine = ScreenshotEngineSelector.Resolve(screenshotLanguage);
            ScreenshotEngineTrace.LogLaunch(requestedEngine, screenshotLanguage);

            string launchError = null;
            IOcrRecognitionProvider recognitionProvider = null;

            if (_ScreenShotDriver != null
                && _ScreenShotDriver.HasRecognitionProvider
                && _ScreenShotDriver.CurrentRecognitionEngineKind == requestedEngine)
            {
                Trace.WriteLine("Read&Write Screenshot OCR: Reusing warm recognition provider (" + requestedEngine + ").");
                ScreenshotRecognitionLaunchHelper.RefreshRecognitionOptions(_ScreenShotDriver.CurrentRecognitionProvider);
            }
            else
            {
                if (_ScreenShotDriver != null)
                {
                    _ScreenShotDriver.DisposeRecognitionProvider();
                }

                recognitionProvider = ScreenshotRecognitionLaunchHelper.CreateProviderForSession(screenshotLanguage, out launchError);

                if (recognitionProvider == null)
                {
                    ScreenshotEngineTrace.LogLaunchError(requestedEngine, launchError ?? "Screenshot Reader OCR could not be started.");
                    ShowMessage(launchError ?? "Screenshot Reader OCR could not be started.", _settings.ApplicationTitle);
                    return;
                }

                if (_ScreenShotDriver == null)
                {
                    _ScreenShotDriver = new SSDriver(_iDPIScreensWidth, _iDPIScreensHeight, _dblDPIRatio, recognitionProvider);
                    _ScreenShotDriver.TextObtainedEvent += new SSDriver.TextObtained(ScreenShotDriver_TextObtainedEvent);
                    _ScreenShotDriver.ScreenShotClosedEvent += new SSDriver.ScreenShotClosed(ScreenShotDriver_ScreenShotClosedEvent);
                    _ScreenShotDriver.SpeakScreenShotEvent += new SSDriver.SpeakScreenShot(ScreenShotDriver_SpeakScreenShotEvent);
                    _ScreenShotDriver.StopScreenShotEvent += new SSDriver.StopScreenShot(ScreenShotDriver_StopScreenShotEvent);
                    _ScreenShotDriver.AddToFactFolderEvent += new SSDriver.AddToFactFolder(_ScreenShotDriver_AddToFactFolderEvent);
                }
                else
                {
                    _ScreenShotDriver.SetRecognitionProvider(recognitionProvider);
                }
            }

            if (_ScreenShotDriver == null)
            {
                ShowMessage("Screenshot Reader could not be started.", _settings.ApplicationTitle);
                return;
            }

            bool lBlnLaunchInWord = _settings.ScreenshotReader.ScreenshotTo == global::AppBarSettings.Screenshot.ScreenshotToMSWord;

            //these are only allowed in Fact-Finder in lockdown mode
            if (_settings.AppBar.LockDownMode == true)
            {
                lBlnLaunchInWord = false;
            }

            _toolbar.ChangeButtonToggleState(true, "ScreenshotReader_", true);

            if ((_settings.ScreenshotReader.CaptureBy == global::AppBarSettings.Screenshot.CaptureByRectangle) || _settings.AppBar.LockDownMode)
            {
                if (!_blnScreenShotInUse)
                {
                    try
                    {
                        int x = ScreenShotOCRUtils.Snippet.PositionX;
                        int y = ScreenShotOCRUtils.Snippet.PositionY;

                        _ScreenShotDriver.GrabScreen(lBlnLaunchInWord, _settings.ScreenshotReader.AppendToMsWordDoc, x, y, forResearch);
                    }
                    catch (Exception ex)
                    {
                        _blnScreenShotInUse = false;
                        Trace.WriteLine("Error in method: " + ex.ToString());
                    }
                    finally
                    {
                        _toolbar.ChangeButtonToggleState(false, "ScreenshotReader_", true);
                    }
                }
            }
            else if (_settings.ScreenshotReader.CaptureBy == global::AppBarSettings.Screenshot.CaptureByHover)
            {
                try
                {
                    _blnScreenShotInUse = true;

                    ScreenShotCurrentWords = null;

                    _ScreenShotDriver.GrabScreen(lBlnLaunchInWord, _settings.ScreenshotReader.AppendToMsWordDoc, SSDriver.CaptureType.Hover);
                    _blnScreenShotInUse = false;
                }
                catch (Exception ex)
                {
                    _blnScreenShotInUse = false;
                    Trace.WriteLine("Error in method: " + ex.ToString());
                }
                finally
                {
                    _toolbar.ChangeButtonToggleState(false, "ScreenshotReader_", true);
                }
            }
            else if (_settings.ScreenshotReader.CaptureBy == global::AppBarSettings.Screenshot.CaptureByFreehand)
            {
                try
                {
                    _blnScreenShotInUse = true;

                    ScreenShotCurrentWords = null;

                    _ScreenShotDriver.GrabScreen(lBlnLaunchInWord, _settings.ScreenshotReader.AppendToMsWordDoc, SSDriver.CaptureType.FreeHand);

                    _blnScreenShotInUse = false;
                }
                catch (Exception ex)
                {
                    _blnScreenShotInUse = false;
                    Trace.WriteLine("Error in method: " + ex.ToString());
                }
                finally
                {
                    _toolbar.ChangeButtonToggleState(false, "ScreenshotReader_", true);
                }
            }
        }        

		private void _ScreenShotDriver_AddToFactFolderEvent()
		{
			if (Mind_Mapping.Property_Controller.PropertyController.Instance == null)
			{
				LoadPropertyController();
			}

			Mind_Mapping.Property_Controller.PropertyController.Instance.ScreenShotImage(_ScreenShotDriver.MasterGrab);
		}

        public void OpenPDFReader(string filePathToOpen = null)
        {
            string PDFDirectory = GetDefaultPDFDirectory();

            string messageString = "openPDF";
            ServiceBridge.Logic.StartServiceBridge(_toolbar);
            ServiceBridge.Logic.ServiceBridgeMsg(ServiceBridge.Logic.CreateJSonRequestMessageString(CommonControls.Resources.Instance.GetLocalizedValue("PDFReaderMaxInstance"), messageString, filePathToOpen == null ? "" : filePathToOpen, null, PDFDirectory), false);
            AnalyticsCapture.SendPDFAloudClickedEvent();
        }

        private string GetDefaultPDFDirectory()
        {
            string PDFDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            if (!String.IsNullOrEmpty(ApplicationSettings.Instance.ConfigSettings.DefaultPDFDirectoryPath))
            {
                PDFDirectory = ApplicationSettings.Instance.ConfigSettings.DefaultPDFDirectoryPath;
            }

            if (ApplicationSettings.Instance.AppBar.ExamMode && !String.IsNullOrEmpty(ApplicationSettings.Instance.AppBar.DefaultExamFilesDirectoryPath))
            {
               PDFDirectory = ApplicationSettings.Instance.AppBar.DefaultExamFilesDirectoryPath;
            }

            return PDFDirectory;
        }

        

        private void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
#if !READPLAYER
            // Detecting the user log's off through this event
            // Unlock is not a concerned {happily}
            if (e.Reason == SessionSwitchReason.SessionLock && checkIt != null
                && checkIt.Mode == Jalnetro.ReadAndWrite.CheckIt.CheckItMode.SpellCheckWhileScreenLocked)
            {
                // This will save the tables but as there is not UI to interface to inform 
                // you have a locked PC no Questions can be answered yet.
                checkIt.Stop(true);
            }
#endif
        }
        
        #region Voice Note Events
        private void VoiceNote_Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            voiceNoteViewModel = null;
            _toolbar.ChangeButtonToggleState(false, "VoiceNote", true);
        }
        #endregion

        #region AudioMaker Events
        private void AudioMakerWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            audioMakerViewModel = null;
            _toolbar.ChangeButtonToggleState(false, "AudioMaker", true);
        }
        #endregion

        #region Screen Masking Events
        private void ScreenMasking_RequestOpenSettings(object sender, EventArgs e)
        {
            _appbar.OpenSettingsWindow("screenmasking");
        }
        private void CloseSettingsWindow()
        {
            _appbar.CloseSettingsWindow();
        }
        private void ScreenMasking_Toggled(object sender, ScreenMaskingToggledEventArgs e)
        {
            _toolbar.ChangeButtonToggleState(e.IsMaskOn, "ScreenMasking", true);
        }
    #endregion


        #region SHOW WIN32 API EXTERNAL WINDOW

        /// <summary>
        /// Uses win32 api to either restore or make visible the window of the process
        /// </summary>
        /// <param name="windowHandle"></param>
        private void ShowExternalWindow(IntPtr windowHandle)
        {
            WINDOWPLACEMENT placement = new WINDOWPLACEMENT();
            placement.length = Marshal.SizeOf(placement);
            GetWindowPlacement(windowHandle, ref placement);

            // Restore the window unless it is maximized
            if (placement.showCmd != SW_SHOWMAXIMIZED)
            {
                ShowWindow(windowHandle, SW_RESTORE);
            } 
            SetForegroundWindow(windowHandle);
        }
        #endregion

        private void PictureDictionaryWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (PictureDictionaryOpened != null)
                this.PictureDictionaryOpened(this, new EventArgs());
        }



        private void DictionaryWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (DictionaryOpened != null)
                this.DictionaryOpened(this, new EventArgs());
        }


        private void _hClass_PredictionInsert(int number)
        {
            predictionViewModel.InsertPredictionWord(number);
            //send usage data - bugzilla 1096
            Analytics.Analytics.Send("Prediction Insert", 1);
        }

        private void PredictionWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SendMessageToPredictionProcess("DISPOSE", "");
            _toolbar.ChangeButtonToggleState(false, "Prediction", true);
            _predWind_Closing(null, null);
            AnalyticsCapture.SendPredictionOffEvent();
        }

        private void VocabWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            vocabViewModel = null;
        }

        private void LaunchUnifiedScanWindow()
        {
            var engine = Scanning.Ocr.Abstractions.ScanOcrEngine.Legacy;

            try
            {
                if (_settings.Speech.ScreenReadingEnabled == false)
                {                    
                    _hClass.SpeechOperation(SpeechFunction.Stop);
                }

                if (DialogsOnScreen())
                {
                    return;
                }

                string language = _settings.AppBar.Language;
                engine = ScanLaunchHelper.ResolveEngine(language);
                ScanEngineTrace.LogLaunch(engine, language);

                CloseScanWindowForOtherEngine(engine);

                AnalyticsCapture.SendScanSelectedEvent();

                _scanningInProcess = true;

                if (engine == Scanning.Ocr.Abstractions.ScanOcrEngine.NewOcr)
                {
                    ShowAbbyy12ScanWindow();
                }
                else
                {
                    ShowAbbyy11ScanWindow();
                }

                _toolbar.ChangeButtonToggleState(true, "Scan", true);
            }
            catch (Exception ex)
            {
                ScanEngineTrace.LogLaunchError(engine, ex.Message);
                Trace.WriteLine("Scan: " + ex);

                try
                {
                    _ = System.Windows.Forms.MessageBox.Show(
                        _appbar?.ThisAsWinForm,
                        ex.ToString(),
                        _settings.ApplicationTitle,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Hand);
                }
                catch (Exception uiEx)
                {
                    Trace.WriteLine("Scan: failed to show error dialog: " + uiEx);
                }
            }
            finally
            {
                _scanningInProcess = false;
            }
        }

        private void CloseScanWindowForOtherEngine(Scanning.Ocr.Abstractions.ScanOcrEngine selectedEngine)
        {
            if (selectedEngine == Scanning.Ocr.Abstractions.ScanOcrEngine.NewOcr)
            {
                if (scanViewModel?.Window != null)
                {
                    scanViewModel.Window.Close();
                    scanViewModel = null;
                }
            }
            else
            {
                if (scanNewOcrViewModel?.Window != null)
                {
                    scanNewOcrViewModel.Window.Close();
                    scanNewOcrViewModel = null;
                }
            }
        }

        private void ShowAbbyy11ScanWindow()
        {
            if (scanViewModel == null)
            {
                scanViewModel = ScanningFactory.CreateScanningViewModelInstance(
                    _settings, this, this);
                scanViewModel.Window.Closing += this.ScanningWindowWindow_Closing;
            }

            scanViewModel.Window.ShowWindow();
        }

        private void ShowAbbyy12ScanWindow()
        {
            if (scanNewOcrViewModel == null)
            {
                scanNewOcrViewModel = ScanningFactory.CreateAbbyy12ScanningViewModelInstance(
                    _settings, this, this);
                scanNewOcrViewModel.Window.Closing += this.ScanNewOcrScanningWindow_Closing;
            }

            scanNewOcrViewModel.Window.ShowWindow();
            scanNewOcrViewModel.ScanByDeviceViewModel.BeginDeviceEnumeration();
        }

        private void ScanningWindowWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _toolbar.ChangeButtonToggleState(false, "Scan", true);
            ScanEngineTrace.LogWindowClosed(Scanning.Ocr.Abstractions.ScanOcrEngine.Legacy);
            scanViewModel = null;
        }

        private void ScanNewOcrScanningWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _toolbar.ChangeButtonToggleState(false, "Scan", true);
            ScanEngineTrace.LogWindowClosed(Scanning.Ocr.Abstractions.ScanOcrEngine.NewOcr);
            if (scanNewOcrViewModel != null)
            {
                scanNewOcrViewModel.DisposeEngineResources();
                scanNewOcrViewModel = null;
            }
        }

        private void PictureDictionaryWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            AnalyticsCapture.SendPictureDictionaryClosedEvent();
            _toolbar.ChangeButtonToggleState(false, "ImageDictionary", true);
            pictureDictionaryViewModel = null;
        }

        private void SpellingWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            spellingViewModel = null;
            _hClass.ReadOnce = string.Empty;
            _hClass.ResetSpellingArrays();
            if (_hClass.WindowType == HighlightingEngine.WindowTypes.Editable)
                _hClass.RemoveEditWindowHighlights();
            _toolbar.ChangeButtonToggleState(false, "Spell", true);
            _hClass.SetTargetWindow();
        }

        private void Dictionary_Activated(object sender, EventArgs e)
        {
            this.TogglePopupDictionaryState();
        }

        private void Dictionary_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            dictionaryViewModel = null;
            _toolbar.ChangeButtonToggleState(false, "Dictionary", true);
            AnalyticsCapture.SendDictionaryClosedEvent();
            this.TogglePopupDictionaryState();
        }

        private void _hClass_SelectedWordChanged(string word, bool sourceWindowIsDictionary, System.Drawing.Point LastMousePosOnLeftClick, bool fromCaret = false)
        {
            if (dictionaryViewModel != null && sourceWindowIsDictionary == false)
            {
                if (_miniDictionary != null)
                    _miniDictionary.Hide();

                if (_hClass.IsAnyTextSelected())
                    dictionaryViewModel.SearchForWord(word);
            }
            else if ((_miniDictionary != null & sourceWindowIsDictionary == false) && fromCaret == false)
            {
               _miniDictionary.SelectedWordChanged(word, LastMousePosOnLeftClick);
            }

            if (pictureDictionaryViewModel != null && _hClass.IsAnyTextSelected())
                pictureDictionaryViewModel.SearchForWord(word);
        }

        private bool GetDatabaseConnectionOFF()
        {
            bool ret = false;
            string adminSettingsFile = _settings.CurrentPath.AdminPath + "\\AdminSettings.ini";

            if (File.Exists(adminSettingsFile))
            {
                StringBuilder strValue = new StringBuilder(255);
                GetPrivateProfileString("PDFAloud", "Database_Connection_OFF", "", strValue, 255, adminSettingsFile);
                ret = strValue.ToString().ToLower() == "true" ? true : false;
            }

            return ret;
        }

        private string GetUserNameRW()
        {
            string ret = String.Empty;
            try
            {
                #region learning preference data - see ticket LPI 1181 
                ApplicationSettings sett = ApplicationSettings.Instance;
                string userPath = ApplicationSettings.Instance.CurrentPath.UserPath;
                bool isenterpise = _licence.Enterprise;
                bool isMulti = sett.IsMultiUser;
                Trace.WriteLine("userPath: " + userPath);
                if (_licence.Mobile == true)
                {
                    //mobile version
                    if ((_userpath != String.Empty) && (_userpath != "RunFromStick"))
                    {
                        //passed as democonfig response arg
                        Trace.WriteLine("Mobile passed user path");

                        StringBuilder strValue = new StringBuilder(255);
                        GetPrivateProfileString("PDF", "UserID", "", strValue, 255, _userpath + "\\PDFSettings.ini");

                        if (!string.IsNullOrEmpty(strValue.ToString()))
                        {
                            ret = strValue.ToString();
                        }
                        else
                        {
                            ret = Guid.NewGuid().ToString();

                            WritePrivateProfileString("PDF", "UserID", ret, _userpath + "\\PDFSettings.ini");
                        }
                    }
                    else
                    {
                        Trace.WriteLine("Mobile using app data");
                        string toppart = userPath.Substring(0, userPath.IndexOf(@"\AppData\"));
                        ret = toppart.Substring(toppart.LastIndexOf(@"\") + 1);
                    }
                }
                else if (isenterpise == false)
                {
                    //portable version.
                    if (isMulti == false)
                    {
                        Trace.WriteLine("single user not multi user");
                        string toppart = userPath.Substring(0, userPath.IndexOf(@"\AppData\"));
                        ret = toppart.Substring(toppart.LastIndexOf(@"\") + 1);

                    }
                    else if ((_userpath != String.Empty) && (_userpath != "RunFromStick"))
                    {
                        ret = _userpath.Substring(_userpath.LastIndexOf(@"\") + 1);
                    }
                    else
                    {
                        Trace.WriteLine("single user with Teacher's toolkit");
                        ret = userPath.Substring(userPath.LastIndexOf(@"\") + 1);
                    }
                }
                else if (isenterpise == true && isMulti == false)
                {
                    Trace.WriteLine("unmanaged site licence");
                    string toppart = userPath.Substring(0, userPath.IndexOf(@"\AppData\"));
                    ret = toppart.Substring(toppart.LastIndexOf(@"\") + 1);
                }
                else
                {
                    if ((_userpath != String.Empty) && (_userpath != "RunFromStick"))
                    {
                        //It will be passed by the settings but get it here anyway
                        Trace.WriteLine("passed user path");
                        ret = _userpath.Substring(_userpath.LastIndexOf(@"\") + 1);
                    }
                    else
                    {
                        Trace.WriteLine("Managed Multi User on site");
                        ret = userPath.Substring(userPath.LastIndexOf(@"\") + 1);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex.ToString());
            }
            return ret;

        }

        private void PDFViewer_Deactivate(object sender, EventArgs e)
        {
        }










        public static bool IsWinVistaOrHigher()
        {
            OperatingSystem osInfo = Environment.OSVersion;

            if (osInfo.Platform == PlatformID.Win32NT && osInfo.Version.Major >= 6)
                return true;
            else
                return false;
        }



        /// <summary>
        /// Detects whether there are previous user data from a different version or not. 
        /// </summary>
        /// <returns></returns>
        private string FindPreviousInstall()
        {
            string dataSavePath = "";

            try
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                if (Directory.Exists(path + @"\Jalnetro Systems\ReadAndWrite\10"))
                    dataSavePath = path + @"\Jalnetro Systems\ReadAndWrite\10";
                else if (Directory.Exists(path + @"\Jalnetro Systems\ReadAndWrite\9"))
                    dataSavePath = path + @"\Jalnetro Systems\ReadAndWrite\9";
                else if (Directory.Exists(path + @"\Jalnetro Systems\ReadAndWrite\8.1"))
                    dataSavePath = path + @"\Jalnetro Systems\ReadAndWrite\8.1";
                else if (Directory.Exists(path + @"\Jalnetro Systems\ReadAndWrite\8.0"))
                    dataSavePath = path + @"\Jalnetro Systems\ReadAndWrite\8.0";
                else if (Directory.Exists(path + @"\Jalnetro Systems\ReadAndWrite\7.1"))
                    dataSavePath = path + @"\Jalnetro Systems\ReadAndWrite\7.1";
                else if (Directory.Exists(path + @"\Jalnetro Systems\ReadAndWrite\7.0"))
                    dataSavePath = path + @"\Jalnetro Systems\ReadAndWrite\7.0";

            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex.ToString());
            }
            return dataSavePath;
        }



        private void frmVoiceNote_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            _voiceNoteDialogOpen = false;
        }


        private void ScreenShotDriver_SpeakScreenShotEvent()
        {
            SpeechAnalytics.SendPlayButtonClickEvent(SpeechHookListener.Instance.SpeechManager, true);

            if (ScreenShotCurrentWords != null)
            {
                _SpeechHookListener.SpeakScreenShot(ScreenShotCurrentWords);
            }
            
             
        }

        private void ScreenShotDriver_StopScreenShotEvent()
        {
            SpeechAnalytics.SendStopButtonClickEvent(true);

             if (ScreenShotCurrentWords != null)
            {
                _hClass.SelectType = (HighlightingEngine.SelectionType)_settings.Speech.SelectionType;
                _hClass.SpeechOperation(SpeechFunction.Stop);
            }
        }

        private void _ScreenMaskClass_OptionsClosed()
        {
            _screenMaskOptionsOpen = false;
            if (!_UseScreenMasking) {
                _appbar.UsingScreenMasking = false;
                ClickButton("ScreenMasking", "");
            }
        }

        void speechRecognition_SpeechRecognitionClosedEvent()
        {
            try
            {
                if (_toolbar.getPressed("SpeechInput"))
                {
                    _toolbar.setPressed("SpeechInput", false);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex.ToString());
            }
        }
        
        private void StartFlashVideo(string videoName)
        {
            string videoPath = string.Empty;
           
            try
            {
                if (_licence.Mobile == true)
                {  
                   //play mobile video 
                    DirectoryInfo basePath = new DirectoryInfo(System.Windows.Forms.Application.StartupPath);
                    // up one level
                    basePath = basePath.Parent;
                    // up another
                    basePath = basePath.Parent;

                   PlayVideoTourLocally(videoName, basePath.FullName);                  
                }
                else
                {
                    //local teachers toolkit via registry to check base app path found in (that the tour has been added to?)
                    videoPath = IsVideoLocal();
                    if (!String.IsNullOrEmpty(videoPath))
                    {                        
                        PlayVideoTourLocally(videoName, videoPath);
                    }
                    else
                    {
                        //play web version.
                        PlayVideoTourFromWeb(videoName);
                    }
                }                
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex.ToString());
            }
        }
        private string IsVideoLocal()
        {
            string ret = string.Empty;
            string licFile = string.Empty;

            //first see if there is one specified in the rwl.dat
            StringBuilder strValue = new StringBuilder(255);           
            licFile = Jalnetro.ReadAndWrite.Licensing.Activation.GetInstance().GetLicFileFolder();
            GetPrivateProfileString("PRODUCTINFO", "videoFilePath", "", strValue, 255, licFile + "\\rwl.dat");

            if (!string.IsNullOrEmpty(strValue.ToString()))
            {
                ret = strValue.ToString();
            }

            //then check the registry entry from installer, which takes precedence when present
            object videoToursPath = null;

            //the installer does not support installs on x64 bit machines see RWAC-829 and RWAC-650
            RegistryKey regKey = Registry.LocalMachine;
            if (regKey != null)
            {
                regKey = regKey.OpenSubKey(@"SOFTWARE\Jalnetro\Read&Write 11");

                if (regKey != null)
                {
                    videoToursPath = regKey.GetValue("VideoToursPath");

                    if (videoToursPath != null)
                    {
                        ret = videoToursPath.ToString();
                    }

                    regKey.Close();
                }
            }

            return ret;
        }
    }
}
