/*
 * Handles events raised by the highlighter, the DAISY reader, the spelling, prediction,
 * dictionary, word-wizard and fact-finder components, and the dialogs the app bar opens. Most
 * handlers turn an event into toolbar actions through ClickButton, toolbar enable states through
 * _toolbar.setEnabled, or a call on _hClass. The handlers share state fields. The "...Open" flags
 * record which dialog is showing; the DAISY page flags are set by the driver's events and read by
 * the next move message. Speech options are copied from _settings onto _hClass, and hotkeys are
 * rebuilt from _settings.AppBar.HotKeyItems into fixed HotKey1–HotKey14 slots. Almost every
 * handler catches its exceptions and writes them to Trace, so a failing handler does not reach its
 * caller.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using CommonControls;
using Dictionary_Presentation_Layer;
using static Highlighter.FunctionBank;
using PredictionInterface;
using PredictionPresentation;
using ScanningPresentation;
using SpellingPresentation;
using Jalnetro.ReadAndWrite.Licensing;
using Jalnetro_Presentation_Services.Common_Dialogs;
using THControls;
using Application = System.Windows.Forms.Application;





namespace RW8

{
    public partial class AppBarListener : IAppBarListener, IDisposable,
                                          IScanningListener,
                                          IPictureDictionaryListener,
                                          IPredictionListener,
                                          ISpellingListener,
                                          IResourceStyleEditor,
                                          IPDFReaderController,
                                          TalkAndType.ISpeechListener,
                                          IPredictionProcessCommunicator
    {



        /// <summary>
        /// Dispatches a named message from the highlighter. The DAISY page moves and screensaver
        /// start and end are handled here. Any other string is passed on unchanged as a toolbar
        /// button name to ClickButton, so the message text must match a button name.
        /// </summary>
        private void _hClass_MessageEvent(String MessageType)
        {
            try
            {
                // When the last page was already reached, one "DaisyMoveNext" is consumed by
                // clearing _lastDaisyPage instead of moving. The next "DaisyMoveNext" after that
                // moves the page again.
                if (MessageType == "DaisyMoveNext")
                {
                    if (_daisyDriver != null)
                    {
                        if (_lastDaisyPage == false)
                        {
                            _daisyDriver.MoveNextPage();
                            // DoEvents lets pending messages from the page change run before Play
                            // starts, so reading begins on the new page.
                            System.Windows.Forms.Application.DoEvents();
                            ClickButton("Play", "");
                        }
                        else
                        {
                            _lastDaisyPage = false;
                        }
                    }
                }
                else if (MessageType == "DaisyMovePrevious")
                {
                    if (_daisyDriver != null)
                    {
                        // At the first page the request is ignored. _firstDaisyPage stays set
                        // until _daisyDriver_PageChanged clears it.
                        if (_firstDaisyPage == false)
                        {
                            _daisyDriver.MovePreviousPage();
                            System.Windows.Forms.Application.DoEvents();
                            // Moving backwards reads the last paragraph of the previous page, not
                            // its start.
                            _hClass.MoveandSpeakLastDaisyPara();
                        }

                    }
                }
                else if (MessageType == "Screensaver Started")
                {
                    Trace.WriteLine("Screensaver Started");

                    // With a mouse-sensitive dock the app bar stays visible while the screensaver
                    // runs. In every other dock mode it is hidden until the "Screensaver Ended"
                    // message arrives.
                    if (_toolbar.DockStyle != DockType.dsMouseSensitive)
                    {
                        _appbar.Visible = false;
                    }
                }
                else if (MessageType == "Screensaver Ended")
                {
                    _appbar.Visible = true;
                }
                else
                {
                    ClickButton(MessageType, "");
                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
           
        }

        /// <summary>
        /// The flag is raised only during continuous reading, so that the next automatic
        /// "DaisyMoveNext" does not try to go past the end. Reading is stopped in both cases.
        /// </summary>
        private void _daisyDriver_LastPageReached()
        {
            if (_settings.Speech.ContinuousReading)
                _lastDaisyPage = true;
            ClickButton("Stop", "");
        }

        /// <summary>
        /// Any page change clears both boundary flags, so moves in either direction are allowed
        /// again.
        /// </summary>
        private void _daisyDriver_PageChanged()
        {
            _lastDaisyPage = false;
            _firstDaisyPage = false;
            ClickButton("Stop", "");
        }

        private void _daisyDriver_FirstPageReached()
        {
            _firstDaisyPage = true;
            ClickButton("Stop", "");
        }


        /// <summary>
        /// Opens the spelling window for one word taken from the sentence. It returns silently when
        /// focus is in the program's own window, when the spelling feature is not activated, or
        /// when a multi-user feature set denies "Spelling".
        /// </summary>
        private void _hClass_DisplaySpellCheckWindow(string word, string sentence, int position, bool trailingSpace)
        {
            try
            {
                if (_hClass.InternalWindow == true)
                    return;

                if (!Jalnetro.ReadAndWrite.Licensing.Activation.IsFeatureActivated(Jalnetro.ReadAndWrite.Licensing.FEATURE.SPELLING))
                    return;

                bool spellingPermission = false;
                // The per-user feature check applies only in multi-user mode. A single-user
                // install needs only the activation check.
                if (_settings.IsMultiUser)
                {
                    spellingPermission = _settings.FeatureSet.GetFeatureSetting("Spelling");
                    if (!spellingPermission)
                        return;
                }
                // The view model is created once and reused. The Closing handler is attached only
                // at creation, so it is never subscribed twice.
                if (spellingViewModel == null)
                {
                    spellingViewModel = SpellingFactory.CreateSpellingViewModelInstance(this);
                    spellingViewModel.Window.Closing += SpellingWindow_Closing;

                }

                // The window is shown only when the view model accepts the word, so a false result
                // leaves the window hidden.
                if (spellingViewModel.InitialiseSpellingForSpecificWord(word, position, sentence, trailingSpace))
                {
                    spellingViewModel.Window.ShowWindow();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        /// <summary>
        /// Adds a new fact-finder site from the wizard's answers to the user's site list. A "GET"
        /// site is built from URL parts and quoting characters. Any other type is treated as a POST
        /// template entry.
        /// </summary>
        private void _factFinderWizard_AddNewEntry()
        {
            try
            {
                AdminFactFinderSite myAdminFactFinderSite;


                // For GET sites, the admin sites are reloaded first so that the duplicate check
                // sees the current admin list, and not a stale one.
                if (_factFinderWizard2.getType() == "GET")
                {
                    _storage.LoadFactFinderSites();
                    _ffSettings = AdminFactFinderSettings.Instance;

                    foreach (AdminFactFinderHeading afh in _ffSettings.AdminFactFinderHeadings)
                    {
                        foreach (AdminFactFinderSite aff in afh.AdminFactFinderSites)
                        {
                            // Duplicates are detected only by an exact match of UrlPre. Both the
                            // admin headings and the user's own sites are searched, and the first
                            // match shows a message and adds nothing.
                            if (aff.UrlPre == _factFinderWizard2.getUrlPre())
                            {
                                MessageBoxDialog messageBoxForm = new MessageBoxDialog
                                {
                                    MessageText = "An entry already exists for this web site.",
                                    WindowTitle = _settings.ApplicationTitle
                                };
                                messageBoxForm.ShowDialog();
                                return;
                            }
                        }
                    }

                    foreach (AdminFactFinderSite aff in _settings.FactFinder.AdminFactFinderSites)
                    {
                        if (aff.UrlPre == _factFinderWizard2.getUrlPre())
                        {
                            MessageBoxDialog messageBoxForm = new MessageBoxDialog
                            {
                                MessageText = "An entry already exists for this web site.",
                                WindowTitle = _settings.ApplicationTitle
                            };
                            messageBoxForm.ShowDialog();
                            return;
                        }
                    }


                    myAdminFactFinderSite = new AdminFactFinderSite();
                    myAdminFactFinderSite.Get = true;
                    myAdminFactFinderSite.Icon = "Search.ico";
                    myAdminFactFinderSite.MenuText = _factFinderWizard2.getMenuText();
                    myAdminFactFinderSite.PlusChar = _factFinderWizard2.getPlusChar();
                    // New entries always take position 1. The heading chosen in the wizard is
                    // stored as the parent text.
                    myAdminFactFinderSite.Position = 1;
                    myAdminFactFinderSite.Post = false;
                    myAdminFactFinderSite.QuoteChar = _factFinderWizard2.getQuoteChar();
                    myAdminFactFinderSite.SpaceChar = _factFinderWizard2.getSpaceChar();
                    myAdminFactFinderSite.TemplateName = "";
                    myAdminFactFinderSite.UrlMiddle = _factFinderWizard2.getUrlMiddle();
                    myAdminFactFinderSite.UrlPost = _factFinderWizard2.getUrlPost();
                    myAdminFactFinderSite.UrlPre = _factFinderWizard2.getUrlPre();
                    myAdminFactFinderSite.ParentText = (String)_factFinderWizard2.getSelectedheading();

                    _settings.FactFinder.AdminFactFinderSites.Add(myAdminFactFinderSite);
                }
                else
                {
                    myAdminFactFinderSite = new AdminFactFinderSite();
                    myAdminFactFinderSite.Get = false;
                    myAdminFactFinderSite.Icon = "Search.ico";
                    myAdminFactFinderSite.Position = 1;
                    myAdminFactFinderSite.Post = true;
                    // The template name also becomes the menu text, with every ".htm" removed. For
                    // example, "Dictionary.htm" becomes the menu text "Dictionary".
                    myAdminFactFinderSite.TemplateName = _factFinderWizard2.getTemplate();
                    myAdminFactFinderSite.MenuText = _factFinderWizard2.getTemplate();
                    myAdminFactFinderSite.MenuText = myAdminFactFinderSite.MenuText.Replace(".htm", String.Empty);
                    myAdminFactFinderSite.ParentText = (String)_factFinderWizard2.getSelectedheading();
                    _settings.FactFinder.AdminFactFinderSites.Add(myAdminFactFinderSite);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        /// <summary>
        /// The wizard's error text is only traced. Nothing is shown to the user.
        /// </summary>
        private void _factFinderWizard_Error(ref string text)
        {
            Trace.WriteLine("Error in fact finder wizard : " + text);
        }

        private void _factFinderWizard_ShowMessageBox(ref string text)
        {
            // Wizard messages are shown through the highlighter's timed message, not a modal box.
            _hClass.TimerMessage(text);
        }


        /// <summary>
        /// Sets up the fact-finder wizard and shows it. The seven category images, numbered "1" to
        /// "7", are taken from the current toolbar icon set folder, so a missing icon set gives
        /// paths to files that do not exist.
        /// </summary>
        private void frmOptions_RunFactFinderWizard()
        {
            try
            {
                String path = Application.StartupPath + "\\iconsets\\" + ApplicationSettings.Instance.AppBar.ToolbarIconSet + "\\";
                String image = path + "translate.ico";
                String imageValue = "1";
                String imageDescription = "Translation";
                // The wizard takes its arguments by ref, which is why each value is placed in a
                // local before the call. The same locals are reused for every category.
                _factFinderWizard2.AddTopLevelImage(ref image, ref imageValue, ref imageDescription);

                image = path + "genknow.ico";
                imageValue = "2";
                imageDescription = "General Knowledge";
                _factFinderWizard2.AddTopLevelImage(ref image, ref imageValue, ref imageDescription);

                image = path + "Satelite.ico";
                imageValue = "3";
                imageDescription = "Science";
                _factFinderWizard2.AddTopLevelImage(ref image, ref imageValue, ref imageDescription);

                image = path + "computer.ico";
                imageValue = "4";
                imageDescription = "Computers / Internet";
                _factFinderWizard2.AddTopLevelImage(ref image, ref imageValue, ref imageDescription);

                image = path + "book.ico";
                imageValue = "5";
                imageDescription = "Books";
                _factFinderWizard2.AddTopLevelImage(ref image, ref imageValue, ref imageDescription);

                image = path + "addrbook.ico";
                imageValue = "6";
                imageDescription = "News";
                _factFinderWizard2.AddTopLevelImage(ref image, ref imageValue, ref imageDescription);

                image = path + "binoc.ico";
                imageValue = "7";
                imageDescription = "General";
                _factFinderWizard2.AddTopLevelImage(ref image, ref imageValue, ref imageDescription);

                String folder = ApplicationSettings.Instance.CurrentPath.UserPath;
                // The admin folder is set to the user's path, and both steps must happen before
                // ShowWizard.
                _factFinderWizard2.setAdminFolder(ref folder);

                _factFinderWizard2.ShowWizard();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        private void frmTextEntry_RunFactFinder(String text, Boolean usingWebDefinitions)
        {
            // When web definitions are requested, the search runs against the dictionary's web
            // dictionary. The saved default search is then written back, so the fact finder's
            // stored default is left as it was, whatever DoFactFind did to it.
            if(usingWebDefinitions)
            {
                var defaultSearch = _settings.FactFinder.DefaultSearch;
                DoFactFind(_settings.Dictionary.WebDictionary, text); //Bypass Settings.Factfinder.defaultSearch overwrite
                _settings.FactFinder.DefaultSearch = defaultSearch;
                return;
            }
            DoFactFind(_settings.FactFinder.DefaultSearch, text);

        }

        /// <summary>
        /// Copy the user's settings INI file to the temp folder.
        /// </summary>
        private void CopySettingsINIToPC()
        {
            try
            {
                // Copies only when the user's Settings.ini exists, and overwrites any earlier copy
                // in the temp folder.
                if (File.Exists(ApplicationSettings.Instance.CurrentPath.UserPath + "\\Settings.ini") == true)
                {
                    File.Copy(ApplicationSettings.Instance.CurrentPath.UserPath + "\\Settings.ini", Path.GetTempPath() + "\\settings.ini", true);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method : " + ex.ToString());

            }
        }

        /// <summary>
        /// Restore the settings INI file from the temp folder.
        /// </summary>
        private void CopySettingsINIfromPC()
        {
            try
            {
                // Restores only when a temp copy exists, overwriting the user's file. The temp
                // copy is then deleted, so a second call does nothing.
                if (File.Exists(Path.GetTempPath() + "\\Settings.ini") == true)
                {
                    File.Copy(Path.GetTempPath() + "\\Settings.ini", ApplicationSettings.Instance.CurrentPath.UserPath + "\\settings.ini", true);
                    File.Delete(Path.GetTempPath() + "\\settings.ini");
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method : " + ex.ToString());

            }
        }


        /// <summary>
        /// get esl help
        /// </summary>
        /// <returns></returns>
        private string getESLHelp()
        {
            // Reads the help address from the URL key of the [Generation] section of ESLHelp.ini
            // in the admin folder.
            string myFile = ApplicationSettings.Instance.CurrentPath.AdminPath + "\\ESLHelp.ini";
            string myHelpURL = "";
            StringBuilder sb;

            string eSLMarket = "";

            // The ESL market code is inserted between the built-in prefix and "/help/" in every
            // fallback address.
            eSLMarket = (NetworkStorage.GetESLMarket());

            try
            {
                if (File.Exists(myFile) == true)
                {
                    sb = new StringBuilder(255);
                    // The value is read through the Win32 private profile API into a 255-character
                    // buffer, so longer values are cut short.
                    GetPrivateProfileString("Generation", "URL", "", sb, 255, myFile);
                    myHelpURL = sb.ToString();
                    // An empty key, a missing file, or any exception while reading all produce the
                    // same built-in address for the current market.
                    if (myHelpURL == "")
                    {
                        myHelpURL = "http://tutor.example/rwtutordemo/ESLMarket" + eSLMarket + "/help/";
                    }
                }

                else
                {
                    myHelpURL = "http://tutor.example/rwtutordemo/ESLMarket" + eSLMarket + "/help/";
                }
            }
            catch (Exception)
            {
                myHelpURL = "http://tutor.example/rwtutordemo/ESLMarket" + eSLMarket + "/help/";
            }

            return myHelpURL;
        }

        /// <summary>
        /// A request to enable Pause is downgraded to disabled when the focused window cannot play
        /// and then pause. A request to disable always goes through.
        /// </summary>
        private void SetPauseButtonEnabled(bool enabled)
        {
            if (enabled == true)
            {
                if (!_hClass.CheckWindowCapability(Capabilities.Speech_PlaythenPause))
                    enabled = false;
            }


            _toolbar.setEnabled("Pause", enabled);
        }

        /// <summary>
        /// Updates toolbar buttons for the newly focused window. It also hides the mini dictionary
        /// when focus leaves it, and disables the open spelling window once focus moves to a
        /// different kind of window.
        /// </summary>
        private void _hClass_FocusWindowChanged()
        {
            try
            {
                // Pause is turned off first, so a window without play-then-pause has Pause
                // disabled even when the early returns below are taken.
                if (!_hClass.CheckWindowCapability(Capabilities.Speech_PlaythenPause))
                {
                    _toolbar.setEnabled("Pause", false);
                }
                // While speech input is open, the remaining updates are skipped, including hiding
                // the mini dictionary.
                if (_speechInputOpen == true)
                {
                    return;
                }

                // hide mini dictionary (if focus not in mini dictionary)
                if (_miniDictionary != null && !_miniDictionary.HasFocus())
                   _miniDictionary.Hide();
                // Without the activation file, the buttons are left in whatever state they already
                // had.
                if (!File.Exists(Licence.ActivationFilePath))
                    return;

                // In the program's own HTML view, Forward and Rewind are enabled without checking
                // window capabilities, and the homophone buttons are left unchanged.
                if (_hClass.InternalHTML == true)
                {
                    if (_toolbar.getEnabled("Play") == true)
                    {
                        SetPauseButtonEnabled(true);

                        _toolbar.setEnabled("Forward", true);
                        _toolbar.setEnabled("Rewind", true);
                    }
                }
                else
                {
                    // All of these updates happen only while Play is enabled, so a disabled Play
                    // leaves the other speech buttons as they were.
                    if (_toolbar.getEnabled("Play") == true)
                    {
                        SetPauseButtonEnabled(true);
                        //Examine window capabilities
                        if (!_hClass.CheckWindowCapability(Capabilities.HomophonesInPlaceReplacement))
                        {
                            _toolbar.setEnabled("ShowHomophones", false);
                            _toolbar.setEnabled("HideHomophones", false);
                        }
                        else
                        {
                            _toolbar.setEnabled("ShowHomophones", true);
                            _toolbar.setEnabled("HideHomophones", true);
                        }

                        //Move according to window capability
                        if (!_hClass.CheckWindowCapability(Capabilities.Speech_MoveToNextSentence))
                        {
                            _toolbar.setEnabled("Forward", false);
                            _toolbar.setEnabled("Rewind", false);
                        }
                        else
                        {
                            _toolbar.setEnabled("Forward", true);
                            _toolbar.setEnabled("Rewind", true);
                        }
                    }
                    // Spelling is disabled only when the window type differs from the one recorded
                    // when the spelling dialog opened, and focus is not in the program's own
                    // window.
                    if (((spellingViewModel != null) && ((spellingViewModel.Window.IsLoaded)) && (_hClass.WindowTypeWhenSpellDialogOpened != _hClass.WindowType)) && !_hClass.InternalWindow)
                        spellingViewModel.IsSpellingEnabled = false;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        private void _wordWizard_MultiLineFocusChange(IntPtr handle)
        {
            _hClass.MultiLineFocusHandle = handle;
        }

        /// <summary>
        /// Speaks screen-reading text while screen reading is on. Empty text is ignored. The same
        /// text as last time is spoken again only after more than a second, measured against
        /// _lastScreenReadTime.
        /// </summary>
        private void _screenReading_AccessibleTextChanged(object sender, AccessibleEventArgs e)
        {
            try
            {
                if (_settings.Speech.ScreenReadingEnabled == true)
                {
                    // only read if there is content to be read
                    if (e.AccessibleText == String.Empty)
                    {
                        return;
                    }
                    // check for the same text - repeated speaking
                    if (e.AccessibleText != _lastScreenReadingText)
                    {
                        // speak the text
                        _hClass.ScreenRead(e.AccessibleText);
                    }
                    else
                    {
                        // same as last - only repeat it after a second has passed
                        if ((DateTime.Now - _lastScreenReadTime).TotalMilliseconds > 1000)
                        {
                            _hClass.ScreenRead(e.AccessibleText);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        private void IOptions_SpellOptOKEventHandler()
        {
        }

        private void IOptions_ParagraphTranslationOptOKEventHandler()
        {
        }

        #region Prediction Functions
        /// <summary>
        /// Speech is stopped before the check, so it stops even when another dialog blocks the
        /// options panel from opening.
        /// </summary>
        void _predWind_PredOpenOptionsChangedHandler()
        {
            try
            {
                _hClass.SpeechOperation(SpeechFunction.STOP);
                if (DialogsOnScreen() == true)
                    return;
                InitialiseOptionsPanels();
                IOptions.OpenPredictionOptions();
                _OptionsPanelOpened = true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        void _predWind_PredWordChange(object sender, PredictionWordEventArgs evArgs)
        {
            try
            {
                // While the picture dictionary dialog is open, each new prediction word becomes
                // its lookup word, so the dialog follows the prediction list.
                if (_imageDictionaryDialogOpen == true)
                {
                    m_imageDictionaryForm.LookupWord = evArgs.PredictionWord;
                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        void _predWind_PredSpellWord(object sender, PredictionWordEventArgs evArgs)
        {
            try
            {
                // Another open dialog blocks this only when spell-aloud is not already open. An
                // open spell-aloud window keeps receiving new words.
                if (_spellAloudOpen == false && DialogsOnScreen() == true)
                    return;
                // The spell-aloud form is created and shown once, and later words reuse it until
                // its Closing handler runs.
                if (frmSpellaloud == null)
                {
                    frmSpellaloud = new SpellAloudForm();
                    frmSpellaloud.Closing += frmSpellaloud_Closing;
                    frmSpellaloud.Show();
                }
                frmSpellaloud.SpellItAloud(evArgs.PredictionWord);
                _spellAloudOpen = true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        /// <summary>
        /// Spell checks for the prediction window. If the speller throws, the word is reported as
        /// incorrect.
        /// </summary>
        bool _predWind_PredSpellCheckWord(object sender, PredictionWordEventArgs evArgs)
        {
            try
            {
                return _speller.IsWordCorrect(evArgs.PredictionWord);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
                return false;
            }
        }



        /// <summary>
        /// Checks one word with the same speller for prediction code that calls through the
        /// interface. It gives the same false result on failure.
        /// </summary>
        public bool SpellCheckPredictionWord(string word)
        {
            try
            {
                return _speller.IsWordCorrect(word);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
                return false;
            }
        }


        bool _predManager_PredSpellCheckWord(object sender, PredictionWordEventArgs evArgs)
        {
            try
            {
                return _speller.IsWordCorrect(evArgs.PredictionWord);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
                return false;
            }
        }

        /// <summary>
        /// Returns sound-alike suggestions only for words the speller rejects. A correctly spelled
        /// word gives an empty list.
        /// </summary>
        ArrayList _predManager_GetSoundexSuggestions(object sender, PredictionWordEventArgs evArgs)
        {
            try
            {
                ArrayList soundexList = new ArrayList();

                if (!_speller.IsWordCorrect(evArgs.PredictionWord))
                {
                    // The speller is switched to soundex-only settings to collect the suggestions
                    // and then reloaded. The catch reloads as well, so an exception part-way does
                    // not leave the speller in soundex mode.
                    _speller.LoadSpellEngineSoundexSettingsOnly();
                    foreach (string soundexSug in _speller.CheckWordForSuggest(evArgs.PredictionWord)._SuggestedWord)
                        soundexList.Add(soundexSug);
                    _speller.ReloadSpellingEngineSettings();
                }
                return soundexList;

            }
            catch (Exception ex)
            {
                _speller.ReloadSpellingEngineSettings();
                Trace.WriteLine("Error in method: " + ex);
                return new ArrayList();
            }
        }
        #endregion

        /// <summary>
        /// Applies the speech options to the highlighter after the options dialog is confirmed. It
        /// copies the speak-as-you-type flags, rebuilds screen reading, and sets the highlighting
        /// style and colours.
        /// </summary>
        private void IOptions_SpeechOptOKEventHandler()
        {
            try
            {
                //Change Speak as I Type setting
                if (_settings.Speech.SpeakAsIType)
                    _hClass.SpeakAsIType = true;
                else
                    _hClass.SpeakAsIType = false;

                //Set new feature - speak on each sentence
                if (_settings.Speech.SpeakOnEachSentence)
                    _hClass.SpeakOnEachSentence = true;
                else
                    _hClass.SpeakOnEachSentence = false;


                //Set new feature - speak on each word
                if (_settings.Speech.SpeakOnEachWord)
                    _hClass.SpeakOnEachWord = true;
                else
                    _hClass.SpeakOnEachWord = false;

                //Set new feature - speak on each letter
                if (_settings.Speech.SpeakOnEachLetter)
                    _hClass.SpeakOnEachLetter = true;
                else
                    _hClass.SpeakOnEachLetter = false;

                //Set screen reading   
                InitialiseScreenReading();
                // Screen reading is rebuilt and its item list reset before being enabled, so it
                // starts with the new settings.
                ResetScreenItemsToBeRead();
                if (ApplicationSettings.Instance.Speech.ScreenReadingEnabled)
                    _screenReading.Enabled = true;

                //Highlighting Method
                _hClass.HighlightType = (HighLightingType)_settings.Speech.HighlightingMethod;
                _hClass.ForeColor = Color.FromName(_settings.Speech.HighlightingForeColour);
                // The background colour setting is stored as an enum member name and matched by
                // reflection in ConvertToEnum.
                _hClass.BackColor = (BackColors)ConvertToEnum(typeof(BackColors), _settings.Speech.HighlightingBackColour);

                // Sentence-only highlighting turns off continuous reading both in the saved
                // settings and on the highlighter, so the two stay in agreement.
                if (_hClass.HighlightType == HighLightingType.HighlightSentenceOnly)
                {
                    _settings.Speech.ContinuousReading = false;
                    _hClass.AutoReadNextBlock = false;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        /// <summary>
        /// Returns the value of the public static field of t whose name matches Value exactly,
        /// including case. When nothing matches, or reflection throws, a plain object is returned
        /// instead of a member of t.
        /// </summary>
        private static object ConvertToEnum(Type t, string Value)
        {
            try
            {
                FieldInfo[] fi = t.GetFields();
                foreach (FieldInfo f in fi)
                {
                    if (f.Name == Value)
                    {
                        return f.GetValue(null);
                    }
                }
                return new object();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
                return new object();
            }
        }

        /// <summary>
        /// Closing handler for the homophones dialog. It stops speech, clears the open flag, and
        /// re-runs the focus handler so the toolbar reflects the window that regains focus.
        /// </summary>
        private void frm_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                _hClass.SpeechOperation(SpeechFunction.STOP);
                _homophonesDialogOpen = false;
                _hClass_FocusWindowChanged();
                GC.Collect();
            }
            catch (Exception ex)
            {
                // The flag is cleared in the catch as well, so a failure while closing does not
                // leave the dialog marked as open.
                Trace.WriteLine("Error in method: " + ex);
                _homophonesDialogOpen = false;
            }
        }

        /// <summary>
        /// This and the following Closing handlers each clear one dialog's open flag, so that
        /// dialog can be opened again, and then request a garbage collection.
        /// </summary>
        private void frmTR_Closing(object sender, CancelEventArgs e)
        {
            _textReaderDialogOpen = false;
            GC.Collect();
        }


        private void pronForm_Closing(object sender, CancelEventArgs e)
        {
            _pronunciationTutorOpen = false;
            GC.Collect();
        }

        private void vcForm_Closing(object sender, CancelEventArgs e)
        {
            _verbConjugationDialogOpen = false;
            GC.Collect();
        }

        private void _predFileDownload_Closing(object sender, CancelEventArgs e)
        {
            _downloadPredFileDialogOpen = false;
            GC.Collect();
        }

        private void frmTextEntry_Closing(object sender, CancelEventArgs e)
        {
            _factFinderManualTextEntryOpen = false;
            GC.Collect();
        }

        private void frmOptions_Closing(object sender, CancelEventArgs e)
        {
            _factFinderOptionsDialogOpen = false;
            GC.Collect();
        }

        private void _frmVocab_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _vocabToolDialogOpen = false;
            GC.Collect();
        }


        private void _cloud_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _wordCloudDialogOpen = false;
            GC.Collect();
        }


        /// <summary>
        /// Puts text chosen in the dictionary into the target window. The route depends on window
        /// support, on whether the dictionary had a selection, and on whether prediction is open.
        /// </summary>
        private void dictionaryForm_ReplaceText(string text)
        {
            try
            {
                // Empty text inserts nothing, but the selection flag is still cleared and the
                // cursor still moved below.
                if (text != String.Empty)
                {
                    if (_hClass.WindowType == WindowTypes.NoneSupported)
                    {
                        // no window support, just put the text in the dictionary where cursor is
                        if (_hClass.PredictionOpen)
                        {
                            // With prediction open and a partly typed word buffered, the word is
                            // inserted as a prediction replacing that buffer. With nothing
                            // buffered, the text goes in at the selection.
                            if (_hClass.BufferWord != "")
                            {
                                _hClass.ResetInternalWindowFlag();
                                _hClass.InsertPrediction(text, _hClass.BufferWord, false);
                            }
                            else
                            {
                                _hClass.SetSelectionText(text);
                            }
                        }
                        else
                            _hClass.SetRangeText(text);
                    }
                    else if (_DictHasSelection == true)
                    {
                        // replace the dictionary's selection
                        if ((_hClass.WindowType == WindowTypes.WordPad)
                            || (_hClass.WindowType == WindowTypes.IEHTMLDocument2)
                            || (_hClass.WindowType == WindowTypes.RichTextBox10))
                        {
                            // In these three window types a trailing space is added when
                            // _DictAddSpace is set, so "there" goes in as "there ". Other window
                            // types get the text without a space.
                            if (_DictAddSpace)
                            {
                                _hClass.SetSelectionText(text + " ");
                            }
                            else
                            {
                                _hClass.SetSelectionText(text);
                            }
                        }
                        else
                            _hClass.SetSelectionText(text);
                    }
                    else if ((_hClass.WindowType == WindowTypes.WordPad) && (_hClass.PredictionOpen))
                    {
                        // prediction window is open - selection doen't come into it..
                        if (_hClass.BufferWord != "")
                        {
                            _hClass.ResetInternalWindowFlag();
                            _hClass.InsertPrediction(text, _hClass.BufferWord, false);
                        }
                        else
                            _hClass.SetSelectionText(text);
                    }
                    else
                    {
                        //Added additional check so that we know if we are not re-emitting
                        _hClass.DictReplaceText = true;
                        // DictReplaceText is true only around this call, so the highlighter can
                        // tell the change came from the dictionary. The catch also resets it, so
                        // it is never left set.
                        _hClass.SetRangeText(text);
                        _hClass.DictReplaceText = false;
                    }
                }
                _DictHasSelection = false;
                // The cursor is moved to the end of the replaced range only while prediction is
                // closed.
                if (!_hClass.PredictionOpen) // Switched off for prediction - fixes issue where the text is selected at the start of the next word instead
                    _hClass.MoveCursorToEndOfReplacedRange();             
            }
            catch (Exception ex)
            {
                _hClass.DictReplaceText = false;
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        /// <summary>
        /// Puts the word wizard's chosen text into the target window, like the dictionary path but
        /// without any prediction handling. It always clears the wizard's open flag and moves the
        /// cursor, even for empty text.
        /// </summary>
        private void _wordWizard_ReplaceText(string text)
        {
            if (text != String.Empty)
            {
                if (_hClass.WindowType == WindowTypes.NoneSupported)
                {
                    // no window support, just put the text in the dictionary where cursor is
                    _hClass.SetRangeText(text);
                }
                else if (_DictHasSelection == true)
                {
                    // replace the dictionary's selection
                    if (_hClass.WindowType == WindowTypes.WordPad)
                    {
                        // Only WordPad and RichTextBox10 get the optional trailing space here.
                        // Other window types with a selection receive the text as is.
                        if (_DictAddSpace)
                        {
                            _hClass.SetSelectionText(text + " ");
                        }
                        else
                        {
                            _hClass.SetSelectionText(text);
                        }
                    }
                    else if (_hClass.WindowType == WindowTypes.RichTextBox10)
                    {
                        if (_DictAddSpace)
                        {
                            _hClass.SetSelectionText(text + " ");
                        }
                        else
                        {
                            _hClass.SetSelectionText(text);
                        }
                    }
                    else
                        _hClass.SetSelectionText(text);
                }
                else
                    _hClass.SetRangeText(text);
            }
            _wordWizardDialogOpen = false;
            _hClass.MoveCursorToEndOfReplacedRange();
        }

        private void Maker_ExitingEvent()
        {
            GC.Collect();
            _speechMakerDialogOpen = false;
        }
         
        /// <summary>
        /// Stops speech when the DAISY reader exits and clears both the listener's flag and the
        /// highlighter's flag.
        /// </summary>
        private void _daisyDriver_Exiting()
        {
            _daisyDialogOpen = false;
            _hClass.DaisyIsOpen = false;
            _hClass.SpeechOperation(SpeechFunction.STOP);
            GC.Collect();
        }

        /// <summary>
        /// Rebuilds the system hotkeys from the settings. Earlier hotkeys are disposed first, so
        /// calling this again does not leave duplicate registrations.
        /// </summary>
        public void HotKeysInitialise()
        {
            try
            {
                //Just in case!
                int HotKeyindex = 1;
                HotKeysDispose();
                foreach (HotKeyItem myHotKeyItem in _settings.AppBar.HotKeyItems)
                {
                    // Items with no hotkey text are skipped and do not use up a slot. For example,
                    // with items [empty, B, C], B goes to HotKey1 and C to HotKey2.
                    if (myHotKeyItem.sHotKey != null && myHotKeyItem.sHotKey != "")
                    {
                        //Parse the key name
                        Keys _key = (Keys)Enum.Parse(typeof(Keys), myHotKeyItem.sKeyName);
                        // A hotkey's press handler is kept only when CanHkBeUsed allows it, in
                        // and out of exam mode. The keyboard access feature below is the one
                        // exception.
                        bool canUseHotkey = CanHkBeUsed(myHotKeyItem.sFunction, "");

                        //Explicitly allow the keyboard access feature (feature internals will check whether it has selection)
                        if (myHotKeyItem.sFunction == KeyboardAccessFeature)
                        {
                            canUseHotkey = true;
                        }

                        // There are fourteen fixed slots. A fifteenth hotkey item still advances
                        // the index, but matches no case and is not registered.
                        switch (HotKeyindex)
                        {
                            case 1:
                                //Create Hotkey,
                                HotKey1.CreateHotkey(myHotKeyItem.blnCtrl, myHotKeyItem.blnShift,
                                                                myHotKeyItem.blnAlt, _key, myHotKeyItem.sFunction);
                                //Add ref in the common arraylist (all created hot key will be stored here)
                                _AllHotKeys.Add(HotKey1);
                                //Pressed event handler  (
                                if (!canUseHotkey)
                                {
                                    // The key stays registered and listed in _AllHotKeys, so it is
                                    // disposed on the next rebuild, but pressing it no longer
                                    // reaches HotKey_Pressed.
                                    HotKey1.Pressed -= HotKey_Pressed;
                                }
                                break;

                            case 2:
                                HotKey2.CreateHotkey(myHotKeyItem.blnCtrl, myHotKeyItem.blnShift,
                                                                myHotKeyItem.blnAlt, _key, myHotKeyItem.sFunction);
                                _AllHotKeys.Add(HotKey2);
                                if (!canUseHotkey)
                                {
                                    HotKey2.Pressed -= HotKey_Pressed;
                                }
                                break;

                            case 3:
                                HotKey3.CreateHotkey(myHotKeyItem.blnCtrl, myHotKeyItem.blnShift,
                                                                myHotKeyItem.blnAlt, _key, myHotKeyItem.sFunction);
                                _AllHotKeys.Add(HotKey3);
                                if (!canUseHotkey)
                                {
                                    HotKey3.Pressed -= HotKey_Pressed;
                                }
                                break;

                            case 4:
                                HotKey4.CreateHotkey(myHotKeyItem.blnCtrl, myHotKeyItem.blnShift,
                                                                myHotKeyItem.blnAlt, _key, myHotKeyItem.sFunction);
                                _AllHotKeys.Add(HotKey4);
                                if (!canUseHotkey)
                                {
                                    HotKey4.Pressed -= HotKey_Pressed;
                                }
                                break;

                            case 5:
                                HotKey5.CreateHotkey(myHotKeyItem.blnCtrl, myHotKeyItem.blnShift,
                                                                myHotKeyItem.blnAlt, _key, myHotKeyItem.sFunction);
                                _AllHotKeys.Add(HotKey5);
                                if (!canUseHotkey)
                                {
                                    HotKey5.Pressed -= HotKey_Pressed;
                                }
                                break;

                            case 6:
                                HotKey6.CreateHotkey(myHotKeyItem.blnCtrl, myHotKeyItem.blnShift,
                                                                myHotKeyItem.blnAlt, _key, myHotKeyItem.sFunction);
                                _AllHotKeys.Add(HotKey6);
                                if (!canUseHotkey)
                                {
                                    HotKey6.Pressed -= HotKey_Pressed;
                                }
                                break;

                            case 7:
                                HotKey7.CreateHotkey(myHotKeyItem.blnCtrl, myHotKeyItem.blnShift,
                                                                myHotKeyItem.blnAlt, _key, myHotKeyItem.sFunction);
                                _AllHotKeys.Add(HotKey7);
                                if (!canUseHotkey)
                                {
                                    HotKey7.Pressed -= HotKey_Pressed;
                                }
                                break;

                            case 8:
                                HotKey8.CreateHotkey(myHotKeyItem.blnCtrl, myHotKeyItem.blnShift,
                                                                myHotKeyItem.blnAlt, _key, myHotKeyItem.sFunction);
                                _AllHotKeys.Add(HotKey8);
                                if (!canUseHotkey)
                                {
                                    HotKey8.Pressed -= HotKey_Pressed;
                                }
                                break;

                            case 9:
                                HotKey9.CreateHotkey(myHotKeyItem.blnCtrl, myHotKeyItem.blnShift,
                                                                myHotKeyItem.blnAlt, _key, myHotKeyItem.sFunction);
                                _AllHotKeys.Add(HotKey9);
                                if (!canUseHotkey)
                                {
                                    HotKey9.Pressed -= HotKey_Pressed;
                                }
                                break;

                            case 10:
                                HotKey10.CreateHotkey(myHotKeyItem.blnCtrl, myHotKeyItem.blnShift,
                                                                  myHotKeyItem.blnAlt, _key, myHotKeyItem.sFunction);
                                _AllHotKeys.Add(HotKey10);
                                if (!canUseHotkey)
                                {
                                    HotKey10.Pressed -= HotKey_Pressed;
                                }
                                break;

                            case 11:
                                HotKey11.CreateHotkey(myHotKeyItem.blnCtrl, myHotKeyItem.blnShift,
                                                                  myHotKeyItem.blnAlt, _key, myHotKeyItem.sFunction);
                                _AllHotKeys.Add(HotKey11);
                                if (!canUseHotkey)
                                {
                                    HotKey11.Pressed -= HotKey_Pressed;
                                }
                                break;

                            case 12:
                                HotKey12.CreateHotkey(myHotKeyItem.blnCtrl, myHotKeyItem.blnShift,
                                                                  myHotKeyItem.blnAlt, _key, myHotKeyItem.sFunction);
                                _AllHotKeys.Add(HotKey12);
                                if (!canUseHotkey)
                                {
                                    HotKey12.Pressed -= HotKey_Pressed;
                                }
                                break;

                            case 13:
                                HotKey13.CreateHotkey(myHotKeyItem.blnCtrl, myHotKeyItem.blnShift,
                                                                  myHotKeyItem.blnAlt, _key, myHotKeyItem.sFunction);
                                _AllHotKeys.Add(HotKey13);
                                if (!canUseHotkey)
                                {
                                    HotKey13.Pressed -= HotKey_Pressed;
                                }
                                break;

                            case 14:
                                HotKey14.CreateHotkey(myHotKeyItem.blnCtrl, myHotKeyItem.blnShift,
                                                                  myHotKeyItem.blnAlt, _key, myHotKeyItem.sFunction);
                                _AllHotKeys.Add(HotKey14);
                                if (!canUseHotkey)
                                {
                                    HotKey14.Pressed -= HotKey_Pressed;
                                }
                                break;
                        }
                        HotKeyindex++;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }


        /// <summary>
        /// Disposing all the hot keys created
        /// </summary>
        private void HotKeysDispose()
        {
            try
            {
                // Each registered hotkey is disposed before the list is emptied, so
                // HotKeysInitialise always starts from an empty list.
                foreach (SystemHotkey.SystemHotkey item in _AllHotKeys)
                {
                    item.Dispose();
                }
                _AllHotKeys.Clear();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }
    }

}
