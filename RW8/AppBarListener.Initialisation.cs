/*
 * Lazily sets up shared subsystems (homophones, the options panel, the prediction manager), blocks
 * new actions while a dialog is open or a scan is running, relays prediction progress to a
 * progress dialog, sends dictionary pictures, and reads the file version of a running Word
 * process. The three Initialise methods create their object only when the field is null, so
 * repeated calls reuse it and attach event handlers once. Homophone setup depends on the licence
 * locale, and prediction setup depends on _settings. Most methods catch every exception and write
 * it to Trace instead of passing it on, so callers see default results such as false or an empty
 * string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CommonControls;
using Jalnetro_Presentation_Services.Common_Dialogs;
using OptionsPanels;
using PredictionInterface;

namespace RW8
{
    /// <summary>
    /// Main object responsible for managing the toolbar and the various subsystems for Read and Write Gold.
    /// </summary>
    public partial class AppBarListener : IAppBarListener, IDisposable, ScanningPresentation.IScanningListener,
                                  Dictionary_Presentation_Layer.IPictureDictionaryListener,
                                  PredictionPresentation.IPredictionListener, ISpellingListener, IResourceStyleEditor,
                                  IPDFReaderController, TalkAndType.ISpeechListener,
                                  IPredictionProcessCommunicator
    {
        #region DialogsOnScreen

        /// <summary>
        /// Returns true when any tracked dialog flag is set or a scan is running. The dialog flags
        /// are checked first, so if both apply only the one-window message appears. ShowMessage
        /// decides only whether a message box is shown; the return value is the same either way.
        /// </summary>
        private bool DialogsOnScreen(bool ShowMessage)
        {
            bool dialogsonscreen = false;

            // DictionaryDialogOpen is a method call, while every other condition here is a field.
            if (_spellDialogOpen || DictionaryDialogOpen() ||
               _textReaderDialogOpen || _pronunciationTutorOpen || _factFinderOptionsDialogOpen ||
               _factFinderManualTextEntryOpen ||
               _calculatorDialogOpen || _speechMakerDialogOpen || _daisyDialogOpen ||
               _OptionsPanelOpened || _wordWizardDialogOpen || _speechInputOpen ||
               _spellAloudOpen || _screenshotOptionsOpen || _screenMaskOptionsOpen || _verbConjugationDialogOpen ||
               _vocabToolDialogOpen || _voiceNoteDialogOpen || _downloadPredFileDialogOpen || _wordCloudDialogOpen)
            {
                if (ShowMessage)
                {
                    MessageBoxDialog dlgMessageBox = new MessageBoxDialog
                    {
                        MessageText = "Only one window may be opened at any one time.",
                        WindowTitle = _settings.ApplicationTitle
                    };
                    dlgMessageBox.Show();
                }
                dialogsonscreen = true;
            }
            else if (_scanningInProcess)
            {
                if (ShowMessage)
                {
                    MessageBoxDialog dlgMessageBox = new MessageBoxDialog
                    {
                        MessageText = "Scanning in progress. Please wait until it has finished.",
                        WindowTitle = _settings.ApplicationTitle
                    };
                    dlgMessageBox.Show();
                }
                dialogsonscreen = true;
            }
            return dialogsonscreen;
        }

        #endregion

        #region InitialiseHomophones

        /// <summary>
        /// Creates the homophones singleton only on the first call and sets its location type from
        /// the licence's locale folder. en_US and any unlisted locale give Ntl, en_GB and UK give
        /// Gbr, and MI and Australia give Au. Later calls do nothing.
        /// </summary>
        public void InitialiseHomophones()
        {
            try
            {
                if (_homophones == null)
                {
                    _homophones = global::RW8.Homophones.Homophones.Instance;
                    switch (_licence.LocaleFromLocaleFolder)
                    {
                        case Locale.en_US:
                            _homophones.LocationType = global::RW8.Homophones.Homophones.LocalType.Ntl;
                            break;
                        case Locale.en_GB:
                        case Locale.UK:
                            _homophones.LocationType = global::RW8.Homophones.Homophones.LocalType.Gbr;
                            break;
                        case Locale.MI:
                        case Locale.Australia:
                            _homophones.LocationType = global::RW8.Homophones.Homophones.LocalType.Au;
                            break;
                        default:
                            _homophones.LocationType = global::RW8.Homophones.Homophones.LocalType.Ntl;
                            break;
                    }
                    _homophones.Initialise();
                }
            }
            catch(Exception e)
            {
                // _homophones is assigned before Initialise runs, so if Initialise throws, later
                // calls to this method skip setup entirely. ReloadHomophones still calls
                // Initialise again.
                Trace.WriteLine("Error in method : " + e.ToString());
            }
        }
        #endregion

        #region InitialiseOptionsPanels

        /// <summary>
        /// Creates the options object once and subscribes seven handlers in this class to its
        /// events. Because subscribing happens inside the null check, repeated calls never add
        /// duplicate handlers.
        /// </summary>
        public void InitialiseOptionsPanels()
        {
            try
            {
                if (IOptions == null)
                {
                    IOptions = new Main();
                    IOptions.SpellOptOKEventHandler += new SpellOptOKEventFired(IOptions_SpellOptOKEventHandler);
                    IOptions.SpeechOptOKEventHandler += new SpeechOptOKEventFired(IOptions_SpeechOptOKEventHandler);
                    IOptions.ClosingOptEventHandler += new ClosingOptEventFired(IOptions_ClosingOptEventHandler);
                    IOptions.GenOptOKEventHandler += new GenOptOKEventFired(IOptions_GenOptOKEventHandler);
                    IOptions.SpellOptSpeakCustomWordEvent += new SpeakCustomWordDelegate(IOptions_SpellOptSpeakCustomWordEvent);
                    IOptions.SpeechOptOpenedEvent += new SpeechOptOpenedEventFired(IOptions_SpeechOptOpenedEvent);
                    IOptions.ParagraphTranslationOptOKEventHandler += new ParagraphTranslationOptOKEventFired(IOptions_ParagraphTranslationOptOKEventHandler);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error in method: " + e.ToString());
            }
        }
        #endregion

        #region InitialisePredictionManager

        /// <summary>
        /// Gets the prediction manager from PredictionMain.GetInstance using the current settings
        /// and subscribes three handlers only when the field is first filled.
        /// </summary>
        public void InitialisePredictionManager()
        {
            try
            {
                if (_predManager == null)
                {
                    _predManager = PredictionMain.GetInstance(_settings);
                    _predManager.PredSpellCheckWord += new PredSpellCheckWordChangeHandler(_predManager_PredSpellCheckWord);
                    _predManager.GetSoundexSuggestions += new GetSpellSoundexChangeHandler(_predManager_GetSoundexSuggestions);
                    _predManager.OnProgressChangeHandler += new PredictionMain.ProgressChanged(_predManager_OnProgressChangeHandler);
                }
                // Runs on every call, even when the manager already exists, so this instance is
                // registered again as the prediction process communicator each time.
                _predManager.SetPredictionProcessCommunicator(this);
            }
            catch(Exception e)
            {
                Trace.WriteLine("Error in method: " + e.ToString());
            }
        }

        #endregion

        #region ReloadHomophones

        /// <summary>
        /// Unlike InitialiseHomophones, this fetches the singleton without setting LocationType and
        /// always calls Initialise. It therefore reinitialises with whatever location type the
        /// instance already holds.
        /// </summary>
        public void ReloadHomophones()
        {
            try
            {
                if (_homophones == null)
                {
                    _homophones = global::RW8.Homophones.Homophones.Instance;
                }
                _homophones.Initialise();
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error in method: " + e.ToString());
            }
        }


        #endregion

        #region _predManager_OnProgressChangeHandler

        /// <summary>
        /// Copies the prediction progress count into the progress dialog. When no dialog exists
        /// (_progDialog is null), the update is dropped.
        /// </summary>
        private void _predManager_OnProgressChangeHandler(object source, ProgressEventArgs e)
        {
            try
            {
                if (_progDialog != null)
                {
                    _progDialog.ProgressValue = e.iProgressCount;
                }
            }
            catch(Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex.ToString());
            }
        }
        #endregion

        #region UserInteractionAllowed

        /// <summary>
        /// Wraps UserInteraction so that an exception gives false, meaning interaction is denied
        /// rather than the error being passed on.
        /// </summary>
        public bool UserInteractionAllowed()
        {
            bool bUserInteractionAllowed=false;

            try
            {
                bUserInteractionAllowed = UserInteraction();
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error in method: " + e.ToString());
            }

            return bUserInteractionAllowed;
        }
        #endregion

        #region ElectronSendPicturesToDictionary

        /// <summary>
        /// Connects the dictionary using the current speech setting, searches the image database
        /// for Word, and passes the resulting list of image byte arrays to the dictionary. Any
        /// failure along the way is only traced, and nothing is sent.
        /// </summary>
        private void ElectronSendPicturesToDictionary(string Word)
        {
            try
            {
                _hClass.Dictionary_Connect(_settings.Speech, 0);
                List<byte[]> pics;

                ImageDictionaryDomainLayer.ImageDBSearch.ImageDBSearch iDB = new ImageDictionaryDomainLayer.ImageDBSearch.ImageDBSearch();

                pics = iDB.ElectronSearch(Word);

                _hClass.ElectronReader_SendPicturesToDict(pics);
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error in method: " + e.ToString());
            }
        }
        #endregion

        #region GetMSWordVersion

        /// <summary>
        /// Matches each running winword process to its WMI Win32_Process record by process id and
        /// returns the FileVersion of the first match's executable. It returns an empty string when
        /// Word is not running or when any step throws.
        /// </summary>
        private string GetMSWordVersion()
        {
            string wordVersion = "";
            try
            {
                // The WMI query lists every process with its path and command line, and the join
                // below then narrows the results to Word processes.
                using (var searcher = new System.Management.ManagementObjectSearcher("SELECT ProcessId, ExecutablePath, CommandLine FROM Win32_Process"))
                using (var results = searcher.Get())
                {
                    // WMI returns ProcessId as a boxed uint, so it is unboxed to uint first and
                    // then converted to int to compare with Process.Id.
                    var query = from p in Process.GetProcessesByName("winword")
                                join mo in results.Cast<System.Management.ManagementObject>()
                                    on p.Id equals (int)(uint)mo["ProcessId"]
                                select new
                                {
                                    Process = p,
                                    Path = (string)mo["ExecutablePath"],
                                    CommandLine = (string)mo["CommandLine"],
                                };

                    foreach (var item in query)
                    {
                        // The version comes from the executable file on disk, taken from the WMI
                        // ExecutablePath rather than from the Process object.
                        FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(item.Path);

                        wordVersion = versionInfo.FileVersion;

                        break;      // Only interested in the first one.
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error in method: " + e.ToString());
            }
            return wordVersion;
        }

        #endregion
    }
}
