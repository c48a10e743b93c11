/*
 * Handles the app bar's option commands, relays calculator, prediction and dictionary events to
 * the highlighting engine, and tears down dialogs and subscriptions when the app bar closes.
 * ChangeAppBar maps each option string to toolbar and app bar calls, and reads checkValue as the
 * option's current state, so false switches an option on and true switches it off. Prediction data
 * flows in two directions: a knowledge change in the engine goes through UpdatePredictions into
 * the view model, and a chosen word goes back through InsertPredictionWord; closing the prediction
 * window unsubscribes those handlers and clears the view model that UpdatePredictions checks.
 * WriteActivityLog and CopyPDFAloudSettingsToRWUserFolder share the user's actLog.txt, and each
 * reads the whole file before rewriting it. Many methods log exceptions to Trace and carry on
 * without rethrowing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Jalnetro_Application_Services.Activity_Logging;
using Jalnetro.ReadAndWrite.Licensing;
using Jalnetro_Presentation_Services;
using THControls;
using HighlightingEngine = Highlighter.FunctionBank;
using AnalyticsCapture = Highlighter_AppBar.AnalyticsCapture.AnalyticsCapture;

#pragma warning disable 414

namespace RW8
{
    /// <summary>
    /// 
    /// </summary>
    public partial class AppBarListener :
        IAppBarListener,
        System.IDisposable,
        ScanningPresentation.IScanningListener,
        Dictionary_Presentation_Layer.IPictureDictionaryListener,
        PredictionPresentation.IPredictionListener,
        CommonControls.ISpellingListener,
        CommonControls.IResourceStyleEditor,
        PredictionInterface.IPredictionProcessCommunicator, 
        CommonControls.IPDFReaderController,
        TalkAndType.ISpeechListener
    {
        #region AppBar Options

        /// <summary>
        /// Change Read&Write Toolbar to Choose AppBar Size and Add Text
        /// </summary>
        /// <param name="change"></param>
        /// <param name="checkValue"></param>
        internal void ChangeAppBar(string change, bool checkValue, object sender)
        {
            // Any exception from the toolbar or app bar calls is written to Trace and swallowed,
            // so the caller cannot tell whether the option was applied; a change string that
            // matches no case falls through the switch and does nothing.
            try
            {
                // Cases match the exact, case-sensitive option text, so "small without text" or a
                // string with a trailing space matches nothing and no change is made.
                switch (change)
                {
                    case "Small without text":

                        // Each of the four size cases uses the same order: set the toolbar's
                        // all-invisible state, set the new size, let SetAppBarSize and UpdateBar
                        // recompute the bar, clear the all-invisible state, then nudge the width;
                        // only the AppBarSize value differs between them.
                        _toolbar.SetAllInVisible(true);

                        // The enum member is spelled smalll in ToolBarControl.AppBarSize and is
                        // used here as it stands.
                        _toolbar.SetToolBarSize(THControls.ToolBarControl.AppBarSize.smalll);

                        SetAppBarSize();

                        _appbar.UpdateBar();

                        _toolbar.SetAllInVisible(false);

                        // Widening by one and narrowing back leaves Width unchanged, but the form
                        // still goes through two width changes, so any handling tied to a resize
                        // runs after the new button size is in place.
                        _appbar.Width = _appbar.Width + 1;
                        _appbar.Width = _appbar.Width - 1;

                        // A repaint is forced only when checkValue is false; when it is true the
                        // bar relies on the UpdateBar and width changes above to redraw.
                        if (!checkValue)
                        {
                            _appbar.Refresh();
                        }

                        break;

                    case "Small with text":

                        _toolbar.SetAllInVisible(true);

                        // The "Small with text" option sets the medium size; in order, the four
                        // size options use smalll, medium, large and largeText.
                        _toolbar.SetToolBarSize(THControls.ToolBarControl.AppBarSize.medium);

                        SetAppBarSize();

                        _appbar.UpdateBar();

                        _toolbar.SetAllInVisible(false);

                        _appbar.Width = _appbar.Width + 1;
                        _appbar.Width = _appbar.Width - 1;

                        if (!checkValue)
                        {
                            _appbar.Refresh();
                        }

                        break;

                    case "Large without text":

                        _toolbar.SetAllInVisible(true);

                        _toolbar.SetToolBarSize(THControls.ToolBarControl.AppBarSize.large);

                        SetAppBarSize();

                        _appbar.UpdateBar();

                        _toolbar.SetAllInVisible(false);

                        _appbar.Width = _appbar.Width + 1;
                        _appbar.Width = _appbar.Width - 1;

                        if (!checkValue)
                        {
                            _appbar.Refresh();
                        }

                        break;

                    case "Large with text":

                        _toolbar.SetAllInVisible(true);

                        _toolbar.SetToolBarSize(THControls.ToolBarControl.AppBarSize.largeText);

                        SetAppBarSize();

                        _appbar.UpdateBar();

                        _toolbar.SetAllInVisible(false);

                        _appbar.Width = _appbar.Width + 1;
                        _appbar.Width = _appbar.Width - 1;

                        if (!checkValue)
                        {
                            _appbar.Refresh();
                        }

                        break;

                    case "Toggle AutoHide":

                        // checkValue false turns auto-hide on and true turns it off, and UpdateBar
                        // applies the new state in both cases.
                        if (!checkValue)
                        {
                            _appbar.AutoHide = true;
                        }
                        else
                        {
                            _appbar.AutoHide = false;
                        }

                        _appbar.UpdateBar();

                        break;

                    case "Toggle Translucency":

                        if (!checkValue)
                        {
                            _appbar.TranslucentWhenUnused = true;

                            // The translucency flag always changes, but AllowTransparency is set
                            // only on OS version 5.1 or any major version above 5; for example 5.0
                            // and 5.2 both fail the test and leave AllowTransparency as it was.
                            if (Environment.OSVersion.Version.Major > 5 ||
                                (Environment.OSVersion.Version.Major == 5 &&
                                 Environment.OSVersion.Version.Minor == 1))
                            {
                                _appbar.AllowTransparency = true;
                            }
                        }
                        else
                        {
                            _appbar.TranslucentWhenUnused = false;

                            // The same version test as in the on branch guards turning
                            // transparency off, so on an OS that never enabled it, the property is
                            // not touched.
                            if (Environment.OSVersion.Version.Major > 5 ||
                                (Environment.OSVersion.Version.Major == 5 &&
                                 Environment.OSVersion.Version.Minor == 1))
                            {
                                _appbar.AllowTransparency = false;
                            }
                        }

                        _appbar.UpdateBar();

                        break;

                    case "Use Professional IconSet":

                        // The icon set folder is built from the application's startup folder and
                        // ends in a backslash; the toolbar then reloads its images, passing false
                        // when the buttons are Large and true for any other size. The four icon
                        // set cases differ only in the folder name.
                        _toolbar.IconSetPath = Application.StartupPath + @"\IconSets\professional\";

                        if (_toolbar.ButtonSize == ButtonSizeType.Large)
                        {
                            _toolbar.SetAllImages(false);
                        }
                        else
                        {
                            _toolbar.SetAllImages(true);
                        }

                        break;

                    case "Use Fun IconSet":

                        _toolbar.IconSetPath = Application.StartupPath + @"\IconSets\fun\";

                        if (_toolbar.ButtonSize == ButtonSizeType.Large)
                        {
                            _toolbar.SetAllImages(false);
                        }
                        else
                        {
                            _toolbar.SetAllImages(true);
                        }

                        break;

                    case "Use Clear Style IconSet":

                        _toolbar.IconSetPath = Application.StartupPath + @"\IconSets\Clear Style\";

                        if (_toolbar.ButtonSize == ButtonSizeType.Large)
                        {
                            _toolbar.SetAllImages(false);
                        }
                        else
                        {
                            _toolbar.SetAllImages(true);
                        }

                        break;

                    case "Use Clear Style Color IconSet":

                        _toolbar.IconSetPath = Application.StartupPath + @"\IconSets\Clear Style Color\";

                        if (_toolbar.ButtonSize == ButtonSizeType.Large)
                        {
                            _toolbar.SetAllImages(false);
                        }
                        else
                        {
                            _toolbar.SetAllImages(true);
                        }

                        break;

                    case "Toggle Spell Visibility":

                        if (!checkValue)
                        {
                            // The spell button is addressed by index 0, while the Play, Scan and
                            // Help buttons below are addressed by name; as elsewhere, checkValue
                            // false makes the button visible and true hides it.
                            _toolbar.setVisible(0, true);
                        }
                        else
                        {
                            _toolbar.setVisible(0, false);
                        }

                        // The bar is repainted after every visibility change, whichever way it
                        // went, so the shown or hidden button takes effect at once.
                        _appbar.Refresh();

                        break;

                    case "Toggle Play Visibility":

                        if (!checkValue)
                        {
                            _toolbar.setVisible("Play", true);
                        }
                        else
                        {
                            _toolbar.setVisible("Play", false);
                        }

                        _appbar.Refresh();

                        break;


                    case "Toggle Scan Visibility":

                        if (!checkValue)
                        {
                            _toolbar.setVisible("Scan", true);
                        }
                        else
                        {
                            _toolbar.setVisible("Scan", false);
                        }

                        _appbar.Refresh();

                        break;

                    case "Toggle Help Visibility":

                        if (!checkValue)
                        {
                            _toolbar.setVisible("Help", true);
                        }
                        else
                        {
                            _toolbar.setVisible("Help", false);
                        }

                        _appbar.Refresh();

                        break;

                    case "Show Tooltips":

                        if (!checkValue)
                        {
                            // Tooltips are switched for all buttons together; no per-button
                            // tooltip state is kept here.
                            _toolbar.SetAllTooltips(true);
                        }
                        else
                        {
                            _toolbar.SetAllTooltips(false);
                        }

                        break;

                    case "Toggle Keyboard Focus on Toolbar":

                        if (!checkValue)
                        {
                            // Turning focus on first allows focus and then moves keyboard focus
                            // into the toolbar; turning it off disallows focus and hands focus to
                            // the app bar form, so the toolbar does not keep the focus it can no
                            // longer take.
                            _toolbar.AllowFocus = true;
                            _toolbar.ToolbarSetFocus();
                        }
                        else
                        {
                            _toolbar.AllowFocus = false;
                            _appbar.Focus();
                        }

                        break;

                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method : " + ex.ToString());
            }
        }

        #endregion

        #region Check For AutoHide

        /// <summary>
        /// One-shot switch: when _autoHideCheck is set, auto-hide is turned on and the flag is
        /// cleared, so later calls do nothing until the flag is set again; unlike the Toggle
        /// AutoHide option, no UpdateBar call follows here.
        /// </summary>
        internal void CheckAppBarAutoHide()
        {
            if (_autoHideCheck)
            {
                _appbar.AutoHide = true;

                _autoHideCheck = false;
            }
        }

        #endregion

        #region OBD2 Example

        /// <summary>
        /// 
        /// </summary>
        /// <param name="text"></param>
        private void _calculators_SpeakText(ref string text)
        {
            // Replace drops every occurrence of the substring " and", so "three thousand and four"
            // becomes "three thousand four"; only the new string goes to ScreenRead and the ref
            // argument itself is left unchanged.
            if (_licence.LocaleFromLocaleFolder == Locale.US || _licence.LocaleFromLocaleFolder == Locale.UK)
            {
                //If US or UK - remove "and" from "three thousand and four" - as RW Speech can't handle it
                _hClass.ScreenRead(text.Replace(" and", ""));
            }
            else
            {
                _hClass.ScreenRead(text);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="text"></param>
        private void _calculators_ReplaceText(ref string text)
        {
            // The target window is set to the handle stored before the calculator took focus, so
            // the next SetSelectionText goes to that window rather than to the calculator.
            _hClass.SetTargetWindow(focusHwndPreExe);

            // Pumping the message queue 80,000 times gives pending window messages, such as the
            // focus change from SetTargetWindow, a chance to be handled before the text is
            // inserted; the wait depends on loop count, not on elapsed time.
            for (int counter = 0; counter < 80000; counter++)
            {
                Application.DoEvents();
            }

            // The calculator's text replaces the current selection in the target window; the ref
            // parameter is only read.
            _hClass.SetSelectionText(text);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="text"></param>
        private void _calculators_Error(ref string text)
        {
            // Calculator errors arrive as text, not exceptions, and are only written to Trace;
            // nothing is shown to the user.
            Trace.WriteLine("Error in method : " + text);
        }

        /// <summary>
        /// 
        /// </summary>
        private void _calculators_SaveSettings()
        {
            // Calculator settings are copied into the shared settings object only while the
            // calculator instance exists; when _calculators2 is null, nothing is saved and
            // _calculatorDialogOpen keeps its value.
            try
            {
                //Check if calculators2 is not null
                if (_calculators2 != null)
                {
                    #region Save

                    //Save Important Settings
                    _settings.Calculator.SciAudibleClick = _calculators2.SciAudibleClick();
                    // Each value is read from the calculator's getter and stored in the matching
                    // Calculator setting, scientific (Sci) values first and then simple (Smp)
                    // values; an exception from any getter skips every later assignment and jumps
                    // to the catch.
                    _settings.Calculator.SciBackColor = _calculators2.SciBackColor();
                    _settings.Calculator.SciForeColor = _calculators2.SciForeColor();
                    _settings.Calculator.SciFunctionColor = _calculators2.SciFunctionColor();
                    _settings.Calculator.SciHeight = _calculators2.SciHeight();
                    _settings.Calculator.SciNumberColor = _calculators2.SciNumberColor();
                    _settings.Calculator.SciNumberSystem = _calculators2.SciNumberSystem();
                    _settings.Calculator.SciOperatorColor = _calculators2.SciOperatorColor();
                    _settings.Calculator.SciShowAudit = _calculators2.SciShowAudit();
                    _settings.Calculator.SciSpeechClick = _calculators2.SciSpeechClick();
                    _settings.Calculator.SciSpeechMouse = _calculators2.SciSpeechMouse();
                    _settings.Calculator.SciTrigType = _calculators2.SciTrigType();
                    _settings.Calculator.SciWidth = _calculators2.SciWidth();
                    _settings.Calculator.SmpAudibleClick = _calculators2.SmpAudibleClick();
                    _settings.Calculator.SmpBackColor = _calculators2.SmpBackColor();
                    _settings.Calculator.SmpDecimalPlaces = _calculators2.SmpDecimalPlaces();
                    _settings.Calculator.SmpFontBold = _calculators2.SmpFontBold();
                    _settings.Calculator.SmpFontItalic = _calculators2.SmpFontItalic();
                    _settings.Calculator.SmpFontName = _calculators2.SmpFontName();
                    _settings.Calculator.SmpFontSize = _calculators2.SmpFontSize();
                    _settings.Calculator.SmpForeColor = _calculators2.SmpForeColor();
                    _settings.Calculator.SmpNumberColor = _calculators2.SmpNumberColor();
                    _settings.Calculator.SmpOperatorColor = _calculators2.SmpOperatorColor();
                    _settings.Calculator.SmpShowAudit = _calculators2.SmpShowAudit();
                    _settings.Calculator.SmpSize = _calculators2.SmpSize();
                    _settings.Calculator.SmpSpeechClick = _calculators2.SmpSpeechClick();
                    _settings.Calculator.SmpSpeechConfirm = _calculators2.SmpSpeechConfirm();
                    _settings.Calculator.SmpSpeechMouse = _calculators2.SmpSpeechMouse();
                    _settings.Calculator.SmpWidth = _calculators2.SmpWidth();

                    // The dialog-open flag is cleared only after every setting has been copied, so
                    // a failure part-way leaves it set.
                    _calculatorDialogOpen = false;

                    // Forces a full garbage collection once the calculator state has been saved.
                    GC.Collect();

                    #endregion Save
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex.ToString());
            }
        }

        #endregion

        #region Spell Checking and Prediction

        /// <summary>
        /// 
        /// </summary>
        /// <param name="handle"></param>
        private void dictionaryForm_MultiLineFocusChange(IntPtr handle)
        {
            // The engine is told which multi-line control has focus, so later highlighting or
            // insertion uses that handle.
            _hClass.MultiLineFocusHandle = handle;
        }

        #endregion

        #region Prediction

        private void _hClass_PredictionKnowledgeChanged()
        {
            // A knowledge change refreshes the suggestions without forcing a refresh.
            this.UpdatePredictions(false);
        }

        private void UpdatePredictions(bool forceRefresh)
        {
            try
            {
                // The prediction window always receives the engine's current knowledge, even when
                // no view model exists to display it.
                interfacePredWin.winKnowledge = _hClass.PredictionKnowledge;

                if (predictionViewModel != null)
                {
                    // The view model is updated and a lookup is reported to analytics only while
                    // the prediction window is open; _predWind_Closing sets the view model to
                    // null, which turns this branch off.
                    predictionViewModel.ChangePrediction(false, forceRefresh);
                    AnalyticsCapture.SendPredictionLookup();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex.ToString());
            }
        }

        /// <summary>
        /// The homophone data is built on the first check and reused afterwards; each call returns
        /// whether the word is a homophone.
        /// </summary>
        private bool _predWind_HomophoneCheck(string word)
        {
            //Check if initialised
            if (_homophones == null)
                InitialiseHomophones();

            //Return isHomophone Boolean
            return _homophones.isHomophone(word);
        }


        private void _predWind_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The engine is told first that prediction is closed, before the handlers are
                // removed.
                _hClass.PredictionOpen = false;

                // A fresh PredictionMain instance is fetched with the current settings and stored
                // in _predManager.
                _predManager = PredictionInterface.PredictionMain.GetInstance(_settings);

                // Removing a new delegate built from the same method and target detaches the one
                // added when the window opened, so insert and knowledge-change events stop
                // reaching this listener.
                _hClass.PredictionInsert -= new HighlightingEngine.InsertPredictionDelegate(this._hClass_PredictionInsert);
                _hClass.PredictionKnowledgeChanged -= new HighlightingEngine.KnowledgeChange(this._hClass_PredictionKnowledgeChanged);

                // With the view model null, UpdatePredictions stops updating suggestions and
                // sending lookup analytics.
                predictionViewModel = null;

                // The prediction function-key hook is switched off along with the window; e.Cancel
                // is never set, so the close always goes ahead.
                _SpeechHookListener.PredictFunctionKeyHook(false);

                GC.Collect();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex.ToString());
            }

        }



        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _imageDictionary_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The ImageDictionary toolbar button is switched off to match the closed window,
                // and the open flag is cleared so the dictionary can be opened again.
                _toolbar.Toggle("ImageDictionary", false);

                _imageDictionaryDialogOpen = false;

                GC.Collect();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex.ToString());
            }
        }

        /// <summary>
        /// async void returns to the caller at the first await, so the caller cannot wait for or
        /// observe the speech; exceptions thrown in the Task.Run lambda come back through the await
        /// and are caught and logged below.
        /// </summary>
        public async void SpeakWord(string word)
        {
            try
            {
                await Task.Run(() =>
                {
                    //This should not be needed. This was added to catch (rare) cases where RW uses the back channel to speak 
                    //but the main speech system does not.
                    if (!_speechStarted)
                        CheckSpeechStatus(0);


                    // When instruction speech is turned off, engine speech is blocked while this
                    // word is read; afterwards it is set back to allowed, whatever it was before.
                    if (!_selfDataSettings.IsInstructionSpeechEnabled)
                        _hClass.SpeechAllow = false;

                    // Focus goes back to the target window before reading, then ScreenRead speaks
                    // the word with its second argument set to true.
                    _hClass.SetFocusOnTargetWindow();

                    _hClass.ScreenRead(word, true);

                    _hClass.SpeechAllow = true;
                });

            }
            catch (Exception ex) { Trace.WriteLine("Error in method: " + ex.ToString()); }
        }

        #endregion
        #region Predictions

        public void InsertPredictionWord(string word)
        {
            try
            {
                // The prediction window works out the already-typed fragment of the word, so the
                // engine can complete the word rather than append it whole, adding a space
                // afterwards if the InsertSpaceAfterPred setting is on.
                string fragment = interfacePredWin.winGetFragment(word);

                _hClass.InsertPrediction(word, fragment, global::ApplicationSettings.Instance.Prediction.InsertSpaceAfterPred);

                string inputType = "";
                // GetCallingMethod(1) names the method that called InsertPredictionWord; a caller
                // named WordClicked counts as a click, and one that is itself named
                // InsertPredictionWord counts as a numeric choice.
                string callingMethod = GetCallingMethod(1);

                // if the method that called this method is "WordClicked", we know it was a click.
                // if it was "InsertPredictionWord", it was a numeric selection.
                if (callingMethod == "WordClicked")
                {
                    inputType = "On Click";
                }
                else if (callingMethod == "InsertPredictionWord")
                {
                    inputType = "Numeric";
                }
                
                // Any other caller leaves inputType as an empty string, and that value is still
                // reported to analytics.
                AnalyticsCapture.PredictionSuggestionSelected(inputType);
            }
            catch (Exception ex)
            {
  
                Trace.WriteLine("Error in method: " + ex.ToString());
            }
        }

        /// <summary>
        /// Frame 0 of the new stack trace is GetCallingMethod itself, so framesUp is shifted by
        /// one; with framesUp 1 it reads frame 2, which is the caller of the method that called
        /// GetCallingMethod. Inlining by the JIT could change which frames are present.
        /// </summary>
        private static string GetCallingMethod(int framesUp)
        {
            StackTrace t = new StackTrace();
            return t.GetFrame(framesUp + 1).GetMethod().Name; // Skips 2 frames
        }

        #endregion
    
        #region AppBar Closing

        private void _appbar_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // On enterprise licences the admin folder must be reachable while closing; if it
                // is not, the user is warned and the process ends with exit code 0, and
                // Environment.Exit does not return, so none of the cleanup below runs.
                if (this._licence.Enterprise)
                {
                    if (!System.IO.Directory.Exists(this._settings.CurrentPath.AdminPath))
                    {
                        MessageBox.Show("The network is inaccessible. Read&Write cannot be closed correctly. \nPlease check your network settings", "Read&Write", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                        Application.Exit();

                        System.Environment.Exit(0);
                    }
                }

                ImageUtilities imageUtilties = new ImageUtilities();

                IntPtr searchAlreadyInProgress = IntPtr.Zero;

                // Three dialog windows are looked up by window class and caption, and WM_CLOSE is
                // sent to each one found; a window that is not open gives IntPtr.Zero and is
                // skipped.
                searchAlreadyInProgress = ImageUtilities.FindWindow("#32770", "Search already in progress");

                if (searchAlreadyInProgress != System.IntPtr.Zero)
                    SendMessage((uint)(int)searchAlreadyInProgress, WM_CLOSE, 0, 0);

                searchAlreadyInProgress = ImageUtilities.FindWindow("#32770", "Scanning Options");

                if (searchAlreadyInProgress != System.IntPtr.Zero)
                    SendMessage((uint)(int)searchAlreadyInProgress, WM_CLOSE, 0, 0);

                searchAlreadyInProgress = ImageUtilities.FindWindow("ThunderRT6FormDC", "Translator");

                if (searchAlreadyInProgress != System.IntPtr.Zero)
                    SendMessage((uint)(int)searchAlreadyInProgress, WM_CLOSE, 0, 0);

                // The image dictionary form is closed only if it was created.
                if (m_imageDictionaryForm != null)
                {
                    m_imageDictionaryForm.Close();
                }



                // Speech is closed and study-skills data cleared in the engine before the
                // remaining handlers are detached.
                _hClass.SpeechOperation(HighlightingEngine.SpeechFunction.Close);

                _hClass.StudySkillsClearAll();

                // The mind-mapper check handler is detached only when screen reading was set up;
                // removal uses a new delegate for the same method and target.
                if (_screenReading != null)
                {
                    _screenReading.CheckForMindMapperEvent -= new ScreenReading.CheckForMindMapperDelegate(this._screenReading_CheckForMindMapperEvent);
                }

                // The research folder window is closed next; that method swallows its own errors,
                // so closing continues even if it fails.
                CloseResearchFolder();

                // Each options-panel handler is detached before every panel is closed, so closing
                // the panels does not raise events back into this listener.
                if (this.IOptions != null)
                {

                    this.IOptions.SpellOptOKEventHandler -= new OptionsPanels.SpellOptOKEventFired(this.IOptions_SpellOptOKEventHandler);
                    this.IOptions.SpeechOptOKEventHandler -= new OptionsPanels.SpeechOptOKEventFired(this.IOptions_SpeechOptOKEventHandler);
                    this.IOptions.ClosingOptEventHandler -= new OptionsPanels.ClosingOptEventFired(this.IOptions_ClosingOptEventHandler);
                    this.IOptions.GenOptOKEventHandler -= new OptionsPanels.GenOptOKEventFired(this.IOptions_GenOptOKEventHandler);
                    this.IOptions.SpellOptSpeakCustomWordEvent -= new OptionsPanels.SpeakCustomWordDelegate(this.IOptions_SpellOptSpeakCustomWordEvent);
                    this.IOptions.SpeechOptOpenedEvent -= new OptionsPanels.SpeechOptOpenedEventFired(this.IOptions_SpeechOptOpenedEvent);
                    this.IOptions.ParagraphTranslationOptOKEventHandler -= new OptionsPanels.ParagraphTranslationOptOKEventFired(this.IOptions_ParagraphTranslationOptOKEventHandler);
                    this.IOptions.CloseAllOptionsPanels();
                }

                #region Close Speech Dialogs
                // The inner try keeps a failure while saving the virtual build's speech
                // recognition settings from being reported as a failure of the whole close; it is
                // logged on its own. e.Cancel is never set, so the app bar always closes.
                try
                {

                    if (_licence.IsVirtualBuild)
                    {
                        if (speechRecognitionVirtual != null)
                            speechRecognitionVirtual.SaveSettingsAndClose();
                    }

                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Error in method: " + ex.ToString());
                }
                #endregion
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method : " + ex.ToString());
            }
        }


        #region Close Research Folder When Closing Read and Write

        /// <summary>
        /// Closes the Find on web result page when closing Read and Write
        /// Is called by AppBar_Closing event handler
        /// </summary>
        private void CloseResearchFolder()
        {
            //Close Research Folder
            try
            {
                // A null class name matches a window of any class whose caption is exactly
                // "Research Folder"; only the first match is found and sent WM_CLOSE.
                System.IntPtr handle = ImageUtilities.FindWindow(null, "Research Folder");

                if (handle != System.IntPtr.Zero)
                    SendMessage((uint)(int)handle, WM_CLOSE, 0, 0);

            }
            catch { };
        }
        #endregion

        private void gwRefreshCallback(string method)
        {

            // Only a "Refresh" callback on a virtual build is recorded, as one log session with a
            // single line; any other method name or build does nothing.
            if (method == "Refresh" && _licence.IsVirtualBuild)
            {              

                _virtualLog.BeginSession();
                _virtualLog.WriteLine("GW send refresh");
                _virtualLog.NewLine();
                _virtualLog.EndSession();
            }
                
        }
        #region Unload PDF Aloud
        internal bool UnloadPdfAloud()
        {
            // Always reports false and does no work.
            return false;
        }
        #endregion

        #region Write Activity Log

        /// <summary>
        /// 
        /// </summary>
        /// <param name="blnRwClosing"></param>
        private void WriteActivityLog(bool blnRWClosing)
        {
            try
            {
                // hh is the 12-hour hour field, and this format has no AM/PM marker.
                string strTimeFormat = "dd MMM yyyy hh:mm:ss";
                string strLogonTime = _logonTime.ToString(strTimeFormat);

                // The session length runs from the logon time to now; only its Hours, Minutes and
                // Seconds parts are written below, so Days are dropped, for example 26 hours 5
                // minutes shows as 02:05:00.
                TimeSpan duration = DateTime.Now - _logonTime;

                string strActLog = string.Empty;
                string strTemp = "";

                //Check if file exists - before writing opening a streamreader for it
                if (File.Exists(_settings.CurrentPath.UserPath + "\\actLog.txt"))
                {
                    StreamReader fileReader = new StreamReader(_settings.CurrentPath.UserPath + "\\actLog.txt");
                    strActLog = fileReader.ReadToEnd();
                    fileReader.Close();

                    // On mobile licences, once this session has written a line, that last line is
                    // cut off so the new stats replace it rather than pile up. For example
                    // "A\r\nB\r\n" has length 6; the search starts at index 4, finds the line
                    // break at index 1, and keeping 3 characters leaves "A\r\n".
                    if (_licence.Mobile && blnWrittenAlready)
                    {
                        //Search for last "\r\n" from the end in strActLog and 
                        //remove the previously written stats.

                        int foundIndex = 0;

                        // A log of 5 characters or fewer is kept whole, and so is a log with only
                        // one line break, because the search then returns -1.
                        if (strActLog.Length > 5)
                        {
                            foundIndex = strActLog.LastIndexOf("\r\n", (strActLog.Length - 2));

                            if (foundIndex != -1)
                            {
                                foundIndex = foundIndex + 2;

                                //Remove the stats before adding the new stats
                                strActLog = strActLog.Substring(0, foundIndex);
                            }
                        }
                    }
                }

                // Opening the writer truncates actLog.txt, so the file ends up holding exactly the
                // kept old text plus the new line.
                TextWriter tw = new StreamWriter(_settings.CurrentPath.UserPath + "\\actLog.txt");

                // Each time part is padded to two digits, for example 1 hour 5 minutes 9 seconds
                // gives 01:05:09.
                string seconds = "0";
                string minutes = "0";
                string hours = "0";

                //Add zero if hours is a single digit - Example 1 will be 01
                if (duration.Hours.ToString().Length == 1)
                {
                    hours = "0" + duration.Hours.ToString();
                }
                else
                {
                    hours = duration.Hours.ToString();
                }

                //Add zero if minutes is a single digit - Example 1 will be 01
                if (duration.Minutes.ToString().Length == 1)
                {
                    minutes = "0" + duration.Minutes.ToString();
                }
                else
                {
                    minutes = duration.Minutes.ToString();
                }

                //Add zero if seconds is a single digit - Example 1 will be 01
                if (duration.Seconds.ToString().Length == 1)
                {
                    seconds = "0" + duration.Seconds.ToString();
                }
                else
                {
                    seconds = duration.Seconds.ToString();
                }

                // One record is written as quoted, comma-separated fields: logon time, duration,
                // words typed, typing errors and words looked up, followed by a trailing comma and
                // the activity logger's own text.
                strTemp = "\"" + strLogonTime + "\"" + "," +
                                "\"" + hours + ":" + minutes + ":" + seconds + "\"" + "," +
                                "\"" + _WordsTypedCount.ToString() + "\"" + "," +
                                "\"" + _ErrorsTypedCount.ToString() + "\"" + "," +
                                "\"" + _WordsLookedUp + "\"" + ",";

                var activityLogger = ActivityLogMain.GetInstance();

                strTemp = strTemp + activityLogger.GetActivityLog();

                // Each record ends with CRLF, which is the line break the mobile trimming above
                // looks for.
                strActLog = strActLog + strTemp + "\r\n";

                tw.Write(strActLog);
                tw.Close();

                // Set after a successful write, so the next mobile write in this session replaces
                // this record.
                blnWrittenAlready = true;

                // Mobile licences post the record to the server only when the app is closing;
                // other licences post it on every call.
                if (_licence.Mobile)
                {
                    if (blnRWClosing)
                    {
                        //Send RW Logon Time and Activity Log to Server
                        Activation.GetInstance().PostActivityData(strTemp, _licence.Enterprise);
                    }
                }
                else
                {
                    //Send RW Logon Time and Activity Log to Server
                    Activation.GetInstance().PostActivityData(strTemp, _licence.Enterprise);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method : " + ex.ToString());
            }
        }

        #endregion

        #region Write Adobe pdfAloud settings to RW pdfAloud settings
        private void SetupPDFAloudForAdobe()
        {
            try
            {
                // Setup runs only when the per-user Acrobat folder exists under
                // LocalApplicationData; otherwise the method does nothing.
                string LocalAppDataFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                // Is Adobe installed?
                if (Directory.Exists(LocalAppDataFolder + "\\Adobe\\Acrobat\\"))
                {
                    // create a folder if it does not already exist

                    Directory.CreateDirectory(LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud");


                    // The first time, when the ini does not exist yet, the full settings section
                    // is written; WritePrivateProfileString creates the file on its first write.
                    // Speed, voice, volume and pitch come from the application's speech settings,
                    // and the other values are fixed.
                    if (!File.Exists(LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini"))
                    {
                        //create pdfaloud.ini
                        //then setup to RW setting for the first time.
                        WritePrivateProfileString("settings", "arrows", "yes", LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "paintparaflow", "yes", LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "clearcurrentflow", "yes", LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "paracolor", "3", LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "ffindex", "1", LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "continuousread", "yes", LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "sentcolor", "2", LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "speed", global::ApplicationSettings.Instance.Speech.VoiceSpeed.ToString(), LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "voice", global::ApplicationSettings.Instance.Speech.CurrentVoice, LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "validchars", "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789@", LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "bgcolor", "6", LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "fgcolor", "1", LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "volume", global::ApplicationSettings.Instance.Speech.VoiceVolume.ToString(), LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "hoverhighlitemode", "no", LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "autoflowarea", "no", LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "pitch", ConvertPitchToSapiValue(global::ApplicationSettings.Instance.Speech.VoicePitch).ToString(), LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "settletime", "17", LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "stoponscroll", "no", LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "jumpnextpage", "yes", LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "contentwarning", "no", LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "exportwords", "no", LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "webwarning", "no", LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "pageviewwarning", "no", LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                        WritePrivateProfileString("settings", "redirect", "no", LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                    }
                    else
                    {
                        // When the ini already exists, only the pitch is rewritten, so any other
                        // values already in the file are left alone.
                        WritePrivateProfileString("settings", "pitch", ConvertPitchToSapiValue(global::ApplicationSettings.Instance.Speech.VoicePitch).ToString(), LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pdfaloud.ini");
                    }

                    // Each pronunciation is written as a key under "pron", keyed by the original
                    // word, on every run; existing keys are overwritten, and keys for words no
                    // longer in the list stay in the file.
                    foreach (PronunciationItem pI in global::ApplicationSettings.Instance.Speech.PronunciationItems)
                    {
                        WritePrivateProfileString("pron", pI.OriginalWord, pI.Pronunciation, LocalAppDataFolder + "\\Adobe\\Acrobat\\11.0\\_PDFAloud\\pron.ini");
                    }

                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex.ToString());
            }
        }

        private int ConvertPitchToSapiValue(int value)
        {
            // The pitch is scaled by 0.48 and truncated toward zero; for example 100 gives 48 and
            // 25 gives 12.
            int iReturn = (int)(value * 0.48);

            // The switches below shift every value from 0 to 48 down by 24, so 24 maps to 0, 0
            // maps to -24 and 48 maps to 24; inputs 0 to 101 therefore give -24 to 24.
            if (iReturn == 24)
            {
                iReturn = 0;
            }
            else if (iReturn < 24)
            {
                // A negative scaled value hits the default case and is returned unchanged, for
                // example an input of -10 gives -4.
                switch (iReturn)
                {
                    case 0:
                        iReturn = -24;
                        break;
                    case 1:
                        iReturn = -23;
                        break;
                    case 2:
                        iReturn = -22;
                        break;
                    case 3:
                        iReturn = -21;
                        break;
                    case 4:
                        iReturn = -20;
                        break;
                    case 5:
                        iReturn = -19;
                        break;
                    case 6:
                        iReturn = -18;
                        break;
                    case 7:
                        iReturn = -17;
                        break;
                    case 8:
                        iReturn = -16;
                        break;
                    case 9:
                        iReturn = -15;
                        break;
                    case 10:
                        iReturn = -14;
                        break;
                    case 11:
                        iReturn = -13;
                        break;
                    case 12:
                        iReturn = -12;
                        break;
                    case 13:
                        iReturn = -11;
                        break;
                    case 14:
                        iReturn = -10;
                        break;
                    case 15:
                        iReturn = -9;
                        break;
                    case 16:
                        iReturn = -8;
                        break;
                    case 17:
                        iReturn = -7;
                        break;
                    case 18:
                        iReturn = -6;
                        break;
                    case 19:
                        iReturn = -5;
                        break;
                    case 20:
                        iReturn = -4;
                        break;
                    case 21:
                        iReturn = -3;
                        break;
                    case 22:
                        iReturn = -2;
                        break;
                    case 23:
                        iReturn = -1;
                        break;
                    default:
                        break;
                }
            }
            else if (iReturn > 24)
            {
                // A scaled value above 48, from an input of 102 or more, hits the default case and
                // is returned unscaled but not shifted, for example 110 gives 52.
                switch (iReturn)
                {
                    case 25:
                        iReturn = 1;
                        break;
                    case 26:
                        iReturn = 2;
                        break;
                    case 27:
                        iReturn = 3;
                        break;
                    case 28:
                        iReturn = 4;
                        break;
                    case 29:
                        iReturn = 5;
                        break;
                    case 30:
                        iReturn = 6;
                        break;
                    case 31:
                        iReturn = 7;
                        break;
                    case 32:
                        iReturn = 8;
                        break;
                    case 33:
                        iReturn = 9;
                        break;
                    case 34:
                        iReturn = 10;
                        break;
                    case 35:
                        iReturn = 11;
                        break;
                    case 36:
                        iReturn = 12;
                        break;
                    case 37:
                        iReturn = 13;
                        break;
                    case 38:
                        iReturn = 14;
                        break;
                    case 39:
                        iReturn = 15;
                        break;
                    case 40:
                        iReturn = 16;
                        break;
                    case 41:
                        iReturn = 17;
                        break;
                    case 42:
                        iReturn = 18;
                        break;
                    case 43:
                        iReturn = 19;
                        break;
                    case 44:
                        iReturn = 20;
                        break;
                    case 45:
                        iReturn = 21;
                        break;
                    case 46:
                        iReturn = 22;
                        break;
                    case 47:
                        iReturn = 23;
                        break;
                    case 48:
                        iReturn = 24;
                        break;
                    default:
                        break;
                }
            }


            return iReturn;
        }

        private void CopyPDFAloudSettingsToRWUserFolder(string sVersion)
        {
            try
            {
                // Files are read from the version subfolder named by sVersion under the per-user
                // Acrobat folder and copied into the user path, replacing any copies already
                // there.
                string LocalAppDataFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                // If file exists
                if (File.Exists(LocalAppDataFolder + "\\Adobe\\Acrobat\\" + sVersion + "\\_pdfaloud\\pdfaloud.ini"))
                {
                    //copy it to the current user folder
                    System.IO.File.Copy(LocalAppDataFolder + "\\Adobe\\Acrobat\\" + sVersion + "\\_pdfaloud\\pdfaloud.ini", _settings.CurrentPath.UserPath + "\\pdfaloud.ini", true);
                }

                // The pronunciation file is copied on its own, so it is still copied when the
                // settings file is missing.
                if (File.Exists(LocalAppDataFolder + "\\Adobe\\Acrobat\\" + sVersion + "\\_pdfaloud\\pron.ini"))
                {
                    //copy it to the current user folder
                    System.IO.File.Copy(LocalAppDataFolder + "\\Adobe\\Acrobat\\" + sVersion + "\\_pdfaloud\\pron.ini", _settings.CurrentPath.UserPath + "\\pron.ini", true);
                }

                // The external activity log is merged into the user's actLog.txt and then deleted,
                // so the same entries are not merged twice; any failure here is logged without
                // undoing the copies above.
                if (File.Exists(LocalAppDataFolder + "\\Adobe\\Acrobat\\" + sVersion + "\\_pdfaloud\\ActLog.txt"))
                {
                    //Read Activity Log and add it to RW Activity log, then delete ActLog.txt
                    try
                    {
                        string strActLog = "";
                        string strRWActLog = "";

                        StreamReader fileReader = new StreamReader(LocalAppDataFolder + "\\Adobe\\Acrobat\\" + sVersion + "\\_pdfaloud\\ActLog.txt");
                        strActLog = fileReader.ReadToEnd();
                        fileReader.Close();

                        //Check if file exists - before writing opening a streamreader for it						
                        if (File.Exists(_settings.CurrentPath.UserPath + "\\actLog.txt"))
                        {
                            // The user's log is read and closed before the writer opens it,
                            // because StreamWriter overwrites the file.
                            StreamReader userLogReader = new StreamReader(_settings.CurrentPath.UserPath + "\\actLog.txt");
                            strRWActLog = userLogReader.ReadToEnd();
                            userLogReader.Close();
                        }

                        StreamWriter tw = new StreamWriter(_settings.CurrentPath.UserPath + "\\actLog.txt");
                        // The external log text is appended after the existing text, followed by a
                        // CRLF.
                        strRWActLog = strRWActLog + strActLog + "\r\n";
                        tw.Write(strRWActLog);
                        tw.Close();

                        // The source log is deleted only after the merged log has been written and
                        // closed; if writing throws, the source stays and is merged on a later
                        // run.
                        System.IO.File.Delete(LocalAppDataFolder + "\\Adobe\\Acrobat\\" + sVersion + "\\_pdfaloud\\ActLog.txt");
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("Error in method : " + ex.ToString());
                    }
                }


            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex.ToString());
            }
        }
        #endregion
    }

    #endregion
}
