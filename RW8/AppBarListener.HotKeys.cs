/*
 * Handles global hotkey presses for the toolbar, along with a group of dialog, speech and settings
 * callbacks on the shared AppBarListener partial class. A hotkey ID reaches HotKey_Pressed and is
 * lowercased and matched to an action. Most actions are gated by CanFeatureBeUsed against exam
 * mode and the loaded licence, then click the matching toolbar button. Speech-state callbacks
 * enable and disable Play, Forward and Rewind, and the play, rewind and forward hotkeys check that
 * state before clicking, so both paths share toolbar state. Open-dialog flags such as
 * _spellDialogOpen, _spellAloudOpen and _speechInputOpen are set by the closing and visibility
 * handlers and read by guards elsewhere.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using CommonControls;
using Dictionary_Presentation_Layer;
using static Highlighter.FunctionBank;
using Mind_Mapping.Property_Controller;
using OptionsPanels;
using PredictionInterface;
using PredictionPresentation;
using RW8.Hooking;
using RW8.Homophones;
using ScanningPresentation;
using SpellPresentation;
using SystemHotkey;
using TalkAndType;
using Jalnetro.ReadAndWrite.Licensing;
using THControls;
using WordCloud;

namespace RW8
{
    public partial class AppBarListener : IAppBarListener, IDisposable, IScanningListener, IPictureDictionaryListener, IPredictionListener, ISpellingListener, IResourceStyleEditor, IPDFReaderController, ISpeechListener, IPredictionProcessCommunicator
    {
        #region HotKeys

        /// <summary>
        /// Decides whether a hotkey's feature is allowed. The keyboard access feature is allowed at
        /// once. Anything else is allowed only when its feature item is unlocked in the app-bar
        /// settings and the licence lists the key. Any exception is traced and yields false,
        /// including SingleOrDefault finding more than one item with the same name.
        /// </summary>
        private bool CanHkBeUsed(string ButtonName, string Feature = "")
        {
            bool _returnvalue = false;

            if (ButtonName == KeyboardAccessFeature)
                return true;

            // Hotkey names that differ from their feature item names are translated through
            // HotKeyFeatureMap; names not in the map are used unchanged.
            string FeatureButtonName = HotKeyFeatureMap.ContainsKey(ButtonName) ? HotKeyFeatureMap[ButtonName] : ButtonName;

            try
            {
                bool buttonUnlocked = false;

                // A fresh licence object is loaded on every call, so the next check sees a licence
                // change on disk.
                var licence = new RWLicence();
                licence.Load();

                var featureitem = ApplicationSettings.Instance.AppBar.FeatureItems.SingleOrDefault(m => m.sName == FeatureButtonName);

                // With no matching item, buttonUnlocked stays false and the method returns false
                // whatever the licence holds.
                if (featureitem != null)
                    buttonUnlocked = featureitem.sStatus;

                // When Feature is given, the licence is checked for that key instead of the button
                // name; the feature item lookup above still uses the mapped button name.
                if (!string.IsNullOrEmpty(Feature))
                {
                    if (licence.Features.ContainsKey(Feature))
                    {
                        if (buttonUnlocked)
                            _returnvalue = true;
                    }
                }
                else
                {
                    if (licence.Features.ContainsKey(FeatureButtonName))
                    {
                        if (buttonUnlocked)
                            _returnvalue = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }

            return _returnvalue;
        }

        /// <summary>
        /// Gates each licensed hotkey action in HotKey_Pressed. In exam mode it returns true before
        /// the licence is read. Otherwise the result rests on whether the licence contains the key,
        /// and any exception makes it false.
        /// </summary>
        private bool CanFeatureBeUsed(string FeatureButtonName, string Feature = "")
        {
            bool _returnvalue = false;
            try
            {
                if (ApplicationSettings.Instance.AppBar.ExamMode)
                    return true;

                bool buttonUnlocked = false;
                var licence = new RWLicence();
                licence.Load();

                if (ApplicationSettings.Instance.AppBar.ExamMode)
                {
                    var featureitem = ApplicationSettings.Instance.AppBar.FeatureItems.SingleOrDefault(m => m.sName == FeatureButtonName);

                    if (featureitem != null)
                        buttonUnlocked = featureitem.sStatus;
                }
                else
                {
                    // Every call that reaches this point has exam mode off, so this branch runs
                    // and the button counts as unlocked, leaving the licence key as the only test.
                    buttonUnlocked = true;
                }
                // With Feature given, the first argument plays no part in the result:
                // CanFeatureBeUsed("Rewind", "Play") returns true whenever the licence contains
                // "Play", even without a "Rewind" key.
                if (!string.IsNullOrEmpty(Feature))
                {
                    if (licence.Features.ContainsKey(Feature))
                    {
                        if (buttonUnlocked)
                            _returnvalue = true;
                    }
                }
                else
                {
                    if (licence.Features.ContainsKey(FeatureButtonName))
                    {
                        if (buttonUnlocked)
                            _returnvalue = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }

            return _returnvalue;
        }

        /// <summary>
        /// Dispatches a pressed system hotkey by its ID. Matching is case-insensitive through
        /// ToLower, every "hidden_" ID shares a case with a visible ID, and an unknown ID falls
        /// through the switch and does nothing. Most actions click the same toolbar button the user
        /// would, so the button's own handler does the work; exceptions are traced and dropped.
        /// </summary>
        private void HotKey_Pressed(object sender, HotKeyEventArgs e)
        {
            try
            {
                switch (e.ID.ToLower())
                {
                    case "spelling":
                    case "hidden_spelling":
                        // Both spelling and Check It end in a click on the "Spell" button, and
                        // ShowCheckIt decides which hotkey may fire: with it on only "check it"
                        // works, with it off only "spelling" works.
                        if (CanFeatureBeUsed("Spell Check") && !ApplicationSettings.Instance.Spelling.ShowCheckIt)
                            ClickButton("Spell");
                        break;

                    case "check it":
                        if (CanFeatureBeUsed("Check It") && ApplicationSettings.Instance.Spelling.ShowCheckIt)
                            ClickButton("Spell");
                        break;

                    case "prediction":
                    case "hidden_prediction":
                        if (CanFeatureBeUsed("Prediction"))
                            ClickButton("Prediction");
                        break;

                    case "dictionary":
                    case "hidden_dictionary":
                        if (CanFeatureBeUsed("Dictionary"))
                            ClickButton("Dictionary");
                        break;

                    case "pop-up dictionary":
                        // No licence check here; the pop-up dictionary takes focus only when it
                        // exists and its pop-up is not already visible.
                        if (_miniDictionary != null)
                            if (!_miniDictionary.IsPopUpVisible())
                                _miniDictionary.SetFocus();
                        break;

                    case "image dictionary":
                    case "picture dictionary":
                    case "hidden_image dictionary":
                        if (CanFeatureBeUsed("Picture Dictionary"))
                            ClickButton("ImageDictionary");
                        break;

                    case "rewind speech":
                    case "hidden_rewind speech":
                        // Rewind and Forward are licensed under "Play" and also need their toolbar
                        // button enabled. _hClass_HighlightSpeechEvent disables them on STOP, so
                        // these hotkeys are ignored until a SPEAKING event enables them again.
                        if (CanFeatureBeUsed("Rewind", "Play"))
                            if (_toolbar.getEnabled("Rewind"))
                                ClickButton("Rewind");
                        break;

                    case "speak current":
                    case "hidden_speak current":
                        if (CanFeatureBeUsed("Play"))
                            if (_toolbar.getEnabled("Play"))
                                ClickButton("Play");
                        break;

                    case "pause speech":
                    case "hidden_pause speech":
                        // Pause and Stop need only their own licence key, not an enabled toolbar
                        // button.
                        if (CanFeatureBeUsed("Pause"))
                            ClickButton("Pause");
                        break;

                    case "fast forward speech":
                    case "hidden_fast forward speech":
                        if (CanFeatureBeUsed("Forward", "Play"))
                            if (_toolbar.getEnabled("Forward"))
                                ClickButton("Forward");
                        break;

                    case "hidden_stop speech":
                    case "stop speech":
                        if (CanFeatureBeUsed("Stop"))
                            ClickButton("Stop");
                        break;

                    case "hidden_scan text":
                    case "scan text":
                        if (CanFeatureBeUsed("Scan"))
                            ClickButton("Scan");
                        break;

                    case "hidden_speech maker":
                    case "audio maker":
                        if (CanFeatureBeUsed("Audio Maker"))
                            ClickButton("AudioMaker");
                        break;

                    case "talk&type":
                        if (CanFeatureBeUsed("Talk&Type"))
                            ClickButton("TalkAndType");
                        break;

                    case "translator":
                    case "hidden_translator":
                        if (CanFeatureBeUsed("Translator"))
                            ClickButton("Translator");
                        break;

                    case "keyboard access to read&write":
                        // Points the target window at the app bar itself so keyboard focus moves
                        // to the toolbar; the window handle is narrowed to a 32-bit value for
                        // SetTargetWindow.
                        _hClass.SetTargetWindow((uint)(int)_appbar.Handle);
                        _toolbar.ToolbarSetFocus();
                        break;

                    case "hidden_help":
                    case "help":
                        // Help can be reached by hotkey with no licence or exam mode check.
                        ClickButton("Help");
                        break;

                    case "screenshot reader":
                    case "hidden_screenshot reader":
                        if (CanFeatureBeUsed("Screenshot Reader"))
                            ClickButton("Screenshot Reader");
                        break;

                    case "highlight yellow":
                        if (CanFeatureBeUsed("Highlight Yellow", "Highlights"))
                            ClickButton("Highlight Yellow");
                        break;

                    case "highlight blue":
                        if (CanFeatureBeUsed("Highlight Blue", "Highlights"))
                            ClickButton("Highlight Blue");
                        break;

                    case "highlight green":
                        if (CanFeatureBeUsed("Highlight Green", "Highlights"))
                            ClickButton("Highlight Green");
                        break;

                    case "highlight pink":
                        if (CanFeatureBeUsed("Highlight Pink", "Highlights"))
                            ClickButton("Highlight Pink");
                        break;

                    case "erase highlights":
                        if (CanFeatureBeUsed("Erase Highlights", "Highlights"))
                            ClickButton("Erase Highlights");
                        break;

                    case "collect highlights":
                        if (CanFeatureBeUsed("Collect Highlights", "Highlights"))
                            ClickButton("Collect Highlights");
                        break;

                    case "vocabulary":
                    case "hidden_study skills vocabulary tool":
                        if (CanFeatureBeUsed("Vocabulary List"))
                            ClickButton("VocabList");
                        break;

                    case "pdf reader":
                    case "hidden_pdf aloud":
                        if (CanFeatureBeUsed("PDF Reader"))
                            ClickButton("PDFAloud");
                        break;

                    case "screen masking":
                    case "hidden_screen masking":
                        if (CanFeatureBeUsed("Screen Masking"))
                            ClickButton("Screen Masking");
                        break;

                    case "voice note":
                        if (CanFeatureBeUsed("Voice Note"))
                            ClickButton("Voice Note");
                        break;

                    case "read the web":
                        // Toggles read-the-web by flipping the saved speech setting and the live
                        // WebHighlighting flag together, keeping them equal, then clicks
                        // WebHighlightChange in either case. frmSpeechInput_Closing later restores
                        // the flag from this setting, so the two must stay in step.
                        if (_hClass.WebHighlighting)
                        {
                            _settings.Speech.ReadTheWeb = false;
                            _hClass.WebHighlighting = false;
                            ClickButton("WebHighlightChange");
                        }
                        else
                        {
                            _settings.Speech.ReadTheWeb = true;
                            _hClass.WebHighlighting = true;
                            ClickButton("WebHighlightChange");
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }
        #endregion

        /// <summary>
        /// Gets position of button to allow placement of forms
        /// </summary>
        /// <param name="buttonString"></param>
        /// <returns></returns>
        private System.Drawing.Point getButtonPosition(string buttonString)
        {
            // Returns where a form should be placed next to the toolbar button whose Tag text
            // equals buttonString. Bottom docking gives (button.Left, ButtonHeight), left docking
            // gives (ButtonWidth, button.Top) and right docking gives (0, button.Top). For
            // example, a left-docked toolbar with ButtonWidth 40 and the button at Top 120 yields
            // (40, 120). No match, any other dock style or an exception leaves (0, 0).
            System.Drawing.Point _retval = new System.Drawing.Point(0, 0);

            try
            {
                foreach (THControls.ToolBarButton button in _toolbar)
                {
                    if (button.Tag.ToString() == buttonString)
                    {
                        switch (_toolbar.DockStyle)
                        {
                            case DockType.DockModalBottom:
                                _retval = new System.Drawing.Point(button.Left, _toolbar.ButtonHeight);
                                break;

                            case DockType.DockBottom:
                                _retval = new System.Drawing.Point(button.Left, _toolbar.ButtonHeight);
                                break;

                            case DockType.DockLeft:
                                _retval = new System.Drawing.Point(_toolbar.ButtonWidth, button.Top);
                                break;

                            case DockType.DockRight:
                                _retval = new System.Drawing.Point(0, button.Top);
                                break;
                        }
                        // Stops at the first button with a matching tag, so when tags repeat only
                        // the first is used.
                        break;
                    }
                }
                return _retval;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
                return _retval;
            }
        }

        private void IOptions_ClosingOptEventHandler(object sender, OptionsClosedEventArgs evArgs)
        {
            try
            {
                // The options-open flag is cleared on every close, whichever panel was shown.
                // Auto-hide is then re-read from settings so a changed optToolbarAutoHide takes
                // effect as soon as options close.
                _OptionsPanelOpened = false;
                if (evArgs.IsGeneralOptions)//This has been triggered by the general options panel being closed
                                            // So we refresh our hotkeys in case the user has changed them
                    HotKeysInitialise();

                //set rw autohide
                _appbar.AutoHide = _settings.AppBar.optToolbarAutoHide;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        public void LoadWCProhibitedWords()
        {
            // Replaces WordCloudFilteredWords.Instance with the list deserialized from
            // WCProhibit.xml in the admin folder. A missing file leaves the current instance
            // untouched. A read or parse failure closes the reader and is swallowed without a
            // trace message, and because Deserialize throws before the assignment, the instance
            // also stays as it was.
            TextReader textreader = null;
            try
            {
                string fileAdress = ApplicationSettings.Instance.CurrentPath.AdminPath + "\\WCProhibit.xml";

                if (File.Exists(fileAdress))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(WordCloudFilteredWords));
                    textreader = new StreamReader(fileAdress);
                    WordCloudFilteredWords.Instance = (WordCloudFilteredWords)serializer.Deserialize(textreader);
                    textreader.Close();
                    // Nulled after closing so the catch block cannot close the same reader again.
                    textreader = null;
                    GC.Collect();
                }
            }
            catch (Exception)
            {
                textreader?.Close();
            }
        }
        #region ISpellingListener interface

        /// <summary>
        /// Write-only: stores the storage and hands the same object to the speller, so both read
        /// and save through one instance.
        /// </summary>
        public Storage setStorage
        {
            set
            {
                _storage = value;
                _speller.StorageProperty = value;
            }
        }

        #endregion
        #region IOptionsListener interface

        private void IOptions_GenOptOKEventHandler()
        {
            try
            {
                // The cast between enum types carries the numeric value across, so each BackColors
                // value maps to the HomophoneFontColorType member with the same number.
                _hClass.HomophoneFontColor = (HomophoneFontColorType)ConvertToEnum(typeof(BackColors), _settings.Homophones.HighlightColour);

                // Reads PropertyController.Instance only for the effect of its getter; the value
                // is discarded.
                _ = PropertyController.Instance;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        #endregion
        #region Highlighting Code

        /// <summary>
        /// Updates toolbar button state for a speech event. The body runs synchronously on the WPF
        /// application dispatcher, so the calling thread waits until the toolbar has been updated.
        /// </summary>
        private void _hClass_HighlightSpeechEvent(SpeechEventType speechType)
        {
            // Can speech event be used

            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                // Without the activation file on disk, the event is ignored and the toolbar keeps
                // its current state.
                if (!File.Exists(Licence.ActivationFilePath))
                    return;

                // While speech input is open, speech events are ignored; frmSpeechInput_Closing
                // clears the flag and re-enables Play, Forward and Rewind itself.
                if (_speechInputOpen)
                {
                    return;
                }

                // Screen reading is switched off at the start of every event and switched back on
                // only by CUSTOM_WEB_SPEAKING below.
                if (_settings.Speech.ScreenReadingEnabled)
                {
                    InitialiseScreenReading();
                    _screenReading.Enabled = false;
                }

                // Every event except STOP passes false for Pause, and the three play events then
                // pass true for Play.
                if (speechType != SpeechEventType.STOP)
                    _toolbar.ChangeButtonToggleState(false, "Pause", false);

                if (speechType == SpeechEventType.PLAY_FROM_CARET || speechType == SpeechEventType.PLAY_FROM_PAUSE || speechType == SpeechEventType.PLAY_SELECTED)
                    _toolbar.ChangeButtonToggleState(true, "Play", false);

                // STOP passes false for Play and true for Pause, then disables Play, Forward and
                // Rewind, which also makes their hotkeys do nothing until the next SPEAKING event.
                if (speechType == SpeechEventType.STOP)
                {
                    _toolbar.ChangeButtonToggleState(false, "Play", false);
                    _toolbar.ChangeButtonToggleState(true, "Pause", false);
                    _toolbar.setEnabled("Play", false);
                    _toolbar.setEnabled("Forward", false);
                    _toolbar.setEnabled("Rewind", false);
                }
                else if (speechType == SpeechEventType.SPEAKING)
                {
                    _toolbar.setEnabled("Play", true);
                    _toolbar.ChangeButtonToggleState(true, "Play", false);

                    // Forward and Rewind are enabled only for a recognised window type that
                    // reports the ableToForward capability. For unknown, .NET-unknown, none and
                    // Flash windows they keep whatever enabled state they already had.
                    if (_hClass.WindowType != WindowTypes.wt_Unknown && _hClass.WindowType != WindowTypes.wt_UnknownDotNet
                        && _hClass.WindowType != WindowTypes.wt_None && _hClass.WindowType != WindowTypes.wt_Flash
                        && _hClass.CheckWindowCapability(Capabilities.ableToForward))
                    {
                        _toolbar.setEnabled("Forward", true);
                        _toolbar.setEnabled("Rewind", true);
                    }
                }
                else if (speechType == SpeechEventType.PAUSE)
                {
                    _toolbar.ChangeButtonToggleState(false, "Play", false);

                    // On PAUSE, Play is enabled again if it is currently disabled, for example
                    // after an earlier STOP.
                    if (!_toolbar.getEnabled("Play"))
                    {
                        _toolbar.setEnabled("Play", true);
                    }
                }
                else if (speechType == SpeechEventType.CUSTOM_WEB_SPEAKING)
                {
                    if (_settings.Speech.ScreenReadingEnabled)
                    {
                        InitialiseScreenReading();
                        _screenReading.Enabled = true;
                    }
                }
            });
        }

        /// <summary>
        /// Passes true for Play when playback starts, except for speech-input playback; the text,
        /// word list, pause and extra-character arguments are not read. Like the speech event
        /// handler, it runs synchronously on the WPF dispatcher.
        /// </summary>
        void _hClass_HighlightPlayEvent(string speakThis, CONTEXT context, ArrayList HTMLwords, bool addPause, string sExtraWordCharacters)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                if (context != CONTEXT.SPEECH_INPUT)
                    _toolbar.ChangeButtonToggleState(true, "Play", false);
            });
        }

        #endregion

        private void _wordWizard_Closing()
        {
            // Closing the word wizard clears its open flag and hands the target window back
            // through the parameterless SetTargetWindow.
            _wordWizardDialogOpen = false;
            _hClass.SetTargetWindow();
            GC.Collect();
        }

        private void frmSpeechInput_Closing(object sender, CancelEventArgs e)
        {
            // Clearing this flag lets _hClass_HighlightSpeechEvent act on speech events again; the
            // buttons it skipped while speech input was open are re-enabled here directly.
            _speechInputOpen = false;
            SetPauseButtonEnabled(true);

            _toolbar.setEnabled("Forward", true);
            _toolbar.setEnabled("Rewind", true);
            _toolbar.setEnabled("Play", true);

            // WebHighlighting is reset from the saved ReadTheWeb setting, the same value the "read
            // the web" hotkey keeps in step with the flag.
            _hClass.WebHighlighting = _settings.Speech.ReadTheWeb;
            GC.Collect();
        }

        #region District Aquisition
        private void frm_ShowOptionsEvent(string homophoneWord)
        {
            try
            {
                // Hotkeys are released before the homophones options panel opens;
                // IOptions_ClosingOptEventHandler re-initialises them only when the closing panel
                // reports IsGeneralOptions.
                HotKeysDispose();
                InitialiseOptionsPanels();
                IOptions.OpenHomophones(_appbar, _toolbar, homophoneWord);
                _OptionsPanelOpened = true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        private void _SpeechHookListener_OpenSpellDialogEvent(object sender, SpellDialogEventArgs EvArg)
        {
            try
            {
                // Every exit from this handler sets KeyBoardHook.DiscardAllKeys back to false,
                // including both early returns and the catch, so keys are never left being
                // discarded. An empty context sentence or another dialog already on screen cancels
                // opening.
                if (EvArg._sContextSent == "")
                {
                    KeyBoardHook.DiscardAllKeys = false;
                    return;
                }

                if (DialogsOnScreen(false))
                {
                    KeyBoardHook.DiscardAllKeys = false;
                    return;
                }

                // _spellDialogOpen is set only when OpenSpellDialog reports success;
                // _SpellDialog_VisibleChanged and _SpellDialog_Closing keep it in step afterwards.
                if (_SpellDialog.OpenSpellDialog(EvArg._sCheckWord, EvArg._iCheckWordStartPos, EvArg._sContextSent, EvArg._blnSpellAsIType, EvArg._blnTrailingSpace))
                {
                    _spellDialogOpen = true;
                }
                // Pending window messages are processed before the keyboard hook stops discarding
                // keys.
                System.Windows.Forms.Application.DoEvents();
                KeyBoardHook.DiscardAllKeys = false;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
                KeyBoardHook.DiscardAllKeys = false;
            }
        }
        #endregion
        #region Statistics Handlers
        private void _hClass_WordTyped()
        {
            // Words typed through either _hClass or the speech hook listener add to this one
            // counter.
            _WordsTypedCount++;
            Trace.WriteLine("_WordsTypedCount : " + _WordsTypedCount);
        }

        private void _SpeechHookListener_WordTyped()
        {
            _WordsTypedCount++;
            Trace.WriteLine("_WordsTypedCount : " + _WordsTypedCount);
        }

        private void dictionaryForm_WordLookedUp(string text)
        {
            // Keeps the latest lookup on its own and appends each lookup to a comma-separated
            // list; for example, "cat" then "dog" gives "cat,dog", and a repeated word is appended
            // again.
            _lastDictText = text;
            if (_WordsLookedUp == string.Empty)
                _WordsLookedUp = text;
            else
            {
                _WordsLookedUp = _WordsLookedUp + "," + text;
            }
        }

        private void _wordWizard_WordLookedUp(string text)
        {
            // Appends to the same comma-joined list as the dictionary form, but word wizard
            // lookups do not update _lastDictText.
            if (_WordsLookedUp == string.Empty)
                _WordsLookedUp = text;
            else
            {
                _WordsLookedUp = _WordsLookedUp + "," + text;
            }
        }
        #endregion

        /// <summary>
        /// Speaks a custom word sent through from the spelling options pane
        /// This differs to the function in speech options because of the eventargs object passed in this case
        /// </summary>
        /// <param name="evArg"></param>
        /// <param name="sender"></param>
        private void IOptions_SpellOptSpeakCustomWordEvent(object sender, SpeakCustomWordEventArgs evArg)
        {
            try
            {
                _SpeechHookListener.SpeechManager.SpeechText(evArg._sCustomWord, new ArrayList(), false);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        private void _SpellDialog_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                _spellDialogOpen = false;
                GC.Collect();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        private void _SpellDialog_ErrorFixed()
        {
            try
            {
                // Counts one for each error the spell dialog reports as fixed.
                _ErrorsTypedCount++;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        public bool DeleteSettingsFile()
        {
            // Deletes the current settings file and the two lock marker files from the user
            // folder. _userpath is used unless it is empty or "RunFromStick", in which case the
            // settings' UserPath is used. The result is true unless an exception occurs, so it is
            // also true when there was nothing to delete. After a failure, files deleted before
            // the error stay deleted.
            bool deleted = true;
            try
            {
                // File.Delete does not throw for a missing file in an existing folder, so the
                // settings file needs no existence check; the marker files are still checked
                // first.
                if (_userpath != string.Empty && _userpath != "RunFromStick")
                {
                    File.Delete(_userpath + "\\" + Storage.RWCurrentSettingsFileName);
                    if (File.Exists(_userpath + "\\LockedChecker.dat"))
                        File.Delete(_userpath + "\\LockedChecker.dat");

                    if (File.Exists(_userpath + "\\LockedForUser.dat"))
                        File.Delete(_userpath + "\\LockedForUser.dat");
                }
                else
                {
                    File.Delete(_settings.CurrentPath.UserPath + "\\" + Storage.RWCurrentSettingsFileName);
                    if (File.Exists(_settings.CurrentPath.UserPath + "\\LockedChecker.dat"))
                        File.Delete(_settings.CurrentPath.UserPath + "\\LockedChecker.dat");

                    if (File.Exists(_settings.CurrentPath.UserPath + "\\LockedForUser.dat"))
                        File.Delete(_settings.CurrentPath.UserPath + "\\LockedForUser.dat");
                }
            }
            catch (Exception ex)
            {
                deleted = false;
                Trace.WriteLine("Error in method: " + ex);
            }
            return deleted;
        }

        private void UnsubscribeHotkeys(bool dispose)
        {
            // Detaches HotKey_Pressed from every non-null hotkey in _AllHotKeys and then from
            // HotKey1 to HotKey14. Removing a handler that is not attached has no effect, so
            // overlap between the list and the fields does no harm.
            foreach (SystemHotkey.SystemHotkey _hotKey in _AllHotKeys)
            {
                if (_hotKey != null)
                    _hotKey.Pressed -= HotKey_Pressed;
            }

            //def hotkeys don't appear to be in the list
            HotKey1.Pressed -= HotKey_Pressed;
            HotKey2.Pressed -= HotKey_Pressed;
            HotKey3.Pressed -= HotKey_Pressed;
            HotKey4.Pressed -= HotKey_Pressed;
            HotKey5.Pressed -= HotKey_Pressed;
            HotKey6.Pressed -= HotKey_Pressed;
            HotKey7.Pressed -= HotKey_Pressed;
            HotKey8.Pressed -= HotKey_Pressed;
            HotKey9.Pressed -= HotKey_Pressed;
            HotKey10.Pressed -= HotKey_Pressed;
            HotKey11.Pressed -= HotKey_Pressed;
            HotKey12.Pressed -= HotKey_Pressed;
            HotKey13.Pressed -= HotKey_Pressed;
            HotKey14.Pressed -= HotKey_Pressed;

            // Only the fourteen numbered fields are disposed; hotkeys held in _AllHotKeys are only
            // unsubscribed. All fourteen fields must be non-null, because each is accessed above
            // and here without a check.
            if (dispose)
            {
                HotKey1.Dispose();
                HotKey2.Dispose();
                HotKey3.Dispose();
                HotKey4.Dispose();
                HotKey5.Dispose();
                HotKey6.Dispose();
                HotKey7.Dispose();
                HotKey8.Dispose();
                HotKey9.Dispose();
                HotKey10.Dispose();
                HotKey11.Dispose();
                HotKey12.Dispose();
                HotKey13.Dispose();
                HotKey14.Dispose();
            }
        }

        public void CloseExternalProcessWindows()
        {
            try
            {
                // Finds running processes by their fixed name and kills each one. An exception
                // from any Kill ends the loop, leaving the later processes running, and is traced.
                Process[] processArray = Process.GetProcessesByName(@"Jalnetro PDF Reader");

                if (processArray.GetLength(0) > 0)
                {
                    processArray.ToList().ForEach(p =>
                    {
                        p.Kill();
                    });
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        /// <summary>
        /// Creates the homophone list on first use, so the first query pays for its initialisation.
        /// </summary>
        private bool _hClass_isThisAHomophone(string word)
        {
            if (_homophones == null)
                InitialiseHomophones();

            return _homophones.isHomophone(word);
        }
        #region Speech Highlight Funcs

        private void IOptions_SpeechOptOpenedEvent()
        {
            try
            {
                // Re-attaches the speech bookmark event each time the speech options panel opens.
                _SpeechHookListener.AssignSpeechBookmarkEvent();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }
        #endregion

        private void m_propertyController_WebHoverStateChanged(bool webHoverActive)
        {
        }

        private void m_propertyControllerWrapper_LocalWebHoverStateChanged(bool webHoverActive)
        {
            try
            {
                // Records whether web hover is active in blnWebHoverActive.
                blnWebHoverActive = webHoverActive;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        #region Highlight Funcs

        private bool _hClass_DisplayHomophoneWindow(string word, string sentence, int position, bool trailingSpace)
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
                return false;
            }
        }
        #endregion

        #region DialogOpen Testers
        private void _hClass_RemoveHighlightInWindow()
        {
            try
            {
                // Removes the text reader highlight when _daisyDialogOpen is set or
                // dictionaryViewModel exists.
                if (_daisyDialogOpen)
                    _hClass.UnhighlightTextreader();

                if (dictionaryViewModel != null)
                    _hClass.UnhighlightTextreader();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        private void OnDictionaryFormVisibleChanged(object sender, EventArgs e)
        {
            // If the dictionary dialog has just been closed, restore focus to the target app.
            if (_hClass.PredictionOpen && !DictionaryDialogOpen())
            {
                // Applies only while prediction is open; otherwise focus is left where it is.
                _hClass.SetTargetWindow();
            }
        }
        #endregion

        private void frmSpellaloud_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Unsubscribing and nulling the form lets the next spell-aloud request create a
                // new form instead of reusing the closed one.
                _spellAloudOpen = false;
                frmSpellaloud.Closing -= frmSpellaloud_Closing;
                frmSpellaloud = null;
                GC.Collect();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        private void _SpellDialog_SpellWord(object sender, SpellWordEventArgs evArgs)
        {
            try
            {
                // Spelling aloud goes ahead when the spell-aloud form is already open, the spell
                // dialog is open or no other dialog is on screen; otherwise the request is
                // ignored.
                if (!_spellAloudOpen && !_spellDialogOpen && DialogsOnScreen())
                    return;

                // The form is created, hooked and shown once, then reused, and each request only
                // passes it a new word.
                if (frmSpellaloud == null)
                {
                    frmSpellaloud = new SpellAloudForm();
                    frmSpellaloud.Closing += new CancelEventHandler(frmSpellaloud_Closing);
                    frmSpellaloud.Show();
                }

                frmSpellaloud.SpellItAloud(evArgs.Word);

                _spellAloudOpen = true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        private void frm_HomSpellWord(object sender, HomWordEventArgs evArgs)
        {
            try
            {
                // Uses the same guard as _SpellDialog_SpellWord, with the homophones dialog in
                // place of the spell dialog.
                if (!_spellAloudOpen && !_homophonesDialogOpen && DialogsOnScreen())
                    return;


                if (frmSpellaloud == null)
                {
                    frmSpellaloud = new SpellAloudForm();
                    frmSpellaloud.Closing += new CancelEventHandler(frmSpellaloud_Closing);
                    frmSpellaloud.Show();
                }

                frmSpellaloud.SpellItAloud(evArgs.Word);

                _spellAloudOpen = true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        private bool _screenReading_CheckForMindMapperEvent()
        {
            try
            {
                // Answers whether any mind-mapping window is open: true only when the property
                // controller loads and its window list is non-empty. If loading leaves no
                // instance, the handler unhooks itself from _screenReading so it is not asked
                // again. When _canLoadPropertyController is false, or on any exception, the answer
                // is false.
                if (_canLoadPropertyController)
                {
                    LoadPropertyController();
                    if (PropertyController.Instance == null)
                    {
                        if (_screenReading != null)
                            _screenReading.CheckForMindMapperEvent -= _screenReading_CheckForMindMapperEvent;
                        return false;
                    }

                    if (PropertyController.Instance.WindowManager.WindowList.Length > 0)
                        return true;
                    return false;

                }
                return false;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
                return false;
            }
        }

        private void _SpellDialog_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                // _spellDialogOpen mirrors the dialog's visibility, so hiding the dialog without
                // closing it also clears the flag.
                if (_SpellDialog.Visible)
                    _spellDialogOpen = true;
                else
                    _spellDialogOpen = false;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }

        }

        /// <summary>
        /// Takes Current Per User Setting Home
        /// </summary>
        public void TakeSettingsHome()
        {
            // The property controller is loaded first because CopySettings exports its settings
            // when Prop is true.
            if (PropertyController.Instance == null)
                LoadPropertyController();

            System.Windows.Forms.FolderBrowserDialog exportFolderDialog = new System.Windows.Forms.FolderBrowserDialog();
            string AppTitle = _settings.ApplicationTitle;
            // Doubling each ampersand stops it being read as a mnemonic marker, so any & in the
            // title shows literally.
            AppTitle = AppTitle.Replace("&", "&&");
            exportFolderDialog.Description = "Please browse to your preferred storage location for your " + AppTitle + " Settings";
            exportFolderDialog.ShowNewFolderButton = true;

            if (exportFolderDialog.ShowDialog() == DialogResult.OK)
            {
                // An existing export subfolder triggers an overwrite prompt; Cancel aborts and OK
                // continues into the copy.
                if (Directory.Exists(exportFolderDialog.SelectedPath + @"\JalnetroExportedSettings\PerUserData"))
                {
                    if (System.Windows.Forms.MessageBox.Show("There may already be settings stored in this location, saving settings to this location will overwrite any that are present - are you sure you want to save settings to this location?", "Saved settings already present", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.Cancel)
                        return;
                }

                Directory.CreateDirectory(exportFolderDialog.SelectedPath + @"\JalnetroExportedSettings\PerUserData");
                // Saving runs before the copy, so the copy picks up whatever SaveSettings writes
                // to the user folder.
                _storage.SaveSettings();
                CopySettings(ApplicationSettings.Instance.CurrentPath.UserPath, exportFolderDialog.SelectedPath + @"\JalnetroExportedSettings\PerUserData", true);
                // The message reports the chosen folder, not the PerUserData subfolder the files
                // were copied into.
                System.Windows.Forms.MessageBox.Show("Your Current Per User Settings have been saved to: " + exportFolderDialog.SelectedPath, "Settings Saved");
            }

        }
        /// <summary>
        /// Copy Settings Method for export settings to account for prop settings
        /// </summary>
        /// <param name="sourceFolder"></param>
        /// <param name="destinationFolder"></param>
        /// <param name="Prop"></param>
        private void CopySettings(string sourceFolder, string destinationFolder, bool Prop)
        {
            // Copies only the top-level files of sourceFolder, replacing any same-named file in
            // destinationFolder, which must already exist. With Prop true, MainDataStore.xml is
            // skipped (the name is compared case-insensitively) and the property controller
            // settings are exported afterwards; with Prop false, every file is copied. A failure
            // on one file is traced and the rest continue, but a missing sourceFolder makes
            // GetFiles throw to the caller.
            DirectoryInfo info = new DirectoryInfo(sourceFolder);
            FileInfo[] files = info.GetFiles();

            if (Prop)
            {
                foreach (FileInfo file in files)
                {
                    try
                    {
                        if (string.Compare(file.Name, "MainDataStore.xml", true) != 0)
                        {
                            // File.Copy without the overwrite flag throws when the target exists,
                            // so the old file is deleted first.
                            if (File.Exists(destinationFolder + "\\" + file.Name))
                                File.Delete(destinationFolder + "\\" + file.Name);

                            File.Copy(file.FullName, destinationFolder + "\\" + file.Name);
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("Error during take settings home copy file: " + ex.Message);
                    }
                }
            }

            if (!Prop)
            {
                foreach (FileInfo file in files)
                {
                    try
                    {
                        if (File.Exists(destinationFolder + "\\" + file.Name))
                            File.Delete(destinationFolder + "\\" + file.Name);

                        File.Copy(file.FullName, destinationFolder + "\\" + file.Name);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("Error during take settings home copy file: " + ex.Message);
                    }
                }
            }

            if (Prop)
            {
                // Runs only in the Prop case, after the file copies, and sits outside the per-file
                // try, so its exceptions reach the caller.
                Mind_Mapping.Property_Interfaces.RemotingRegistrar.ExportControllerSettings(destinationFolder);
            }
        }
    }
}
