// Stand-in for the product's highlighting and speech engine, Highlighter.FunctionBank (which the
// listener calls HighlightingEngine). The real engine hooks the focused window, reads and highlights
// its text; this one watches no window: it finds no text or selection and raises no events.
using System;
using System.Collections;
using System.Drawing;

namespace Highlighter
{
    public class FunctionBank
    {
        public enum WindowTypes { NoneSupported, Other, Editable, MSWord, WordPad, RichTextBox10, IEHTMLDocument2, InternetExplorer, FireFox, EdgeApp, wt_None, wt_Unknown, wt_UnknownDotNet, wt_Flash }

        public enum SpeechFunction { StartSpeech, PauseSpeech, StopSpeech, Stop, STOP, Close, ReadPreviousSentence, ReadNextSentence }

        public enum SelectionType { byWordComparison }

        public enum Capabilities { ableToForward, HomophonesInPlaceReplacement, Speech_MoveToNextSentence, Speech_PlaythenPause }

        public enum HighLightingType { HighlightSentenceOnly }

        public enum BackColors { Yellow, Green, Blue, Pink, Red, Orange, Purple, Gray }

        public enum HomophoneFontColorType { Yellow, Green, Blue, Pink, Red, Orange, Purple, Gray }

        public enum HighlightOrderBy { ohbColor, ohbPosition, ohbTime }

        public enum StudySkillsColColorsSeparation { sepNone, sepLine, sepPage }

        public enum StudySkillsColItemsSeparation { sepNone, sepLine, sepSpace, sepTab }

        public enum SpeechEventType { STOP, PLAY_FROM_CARET, PLAY_FROM_PAUSE, PLAY_SELECTED, SPEAKING, PAUSE, CUSTOM_WEB_SPEAKING }

        public enum CONTEXT { SPEECH_INPUT }

        public struct STUDYSKILLS_HIGHLIGHTCOLOR
        {
            public bool blnYellow;
            public bool blnBlue;
            public bool blnGreen;
            public bool blnPink;
        }

        /// <summary>
        /// Collected highlights; sRangeText stays null when nothing was collected.
        /// </summary>
        public struct STUDYSKILLS_COLORSEGMENT
        {
            public ArrayList sRangeText;
        }

        public delegate void SimpleDelegate();
        public delegate void MessageDelegate(string messageType);
        public delegate void RightClickSpellCheck(string word, string sentence, int position, bool trailingSpace);
        public delegate bool RightClickHomophoneCheck(string word, string sentence, int position, bool trailingSpace);
        public delegate bool CheckScreenReading();
        public delegate bool SpellingIgnoreWordsWithNumbers();
        public delegate void SpeechEvent(SpeechEventType speechType);
        public delegate void SpeechPlayEvent(string speakThis, CONTEXT context, ArrayList htmlWords, bool addPause, string extraWordCharacters);
        public delegate bool HomophoneCheck(string word);
        public delegate void SelectedWordChange(string word, bool sourceWindowIsDictionary, Point lastMousePosOnLeftClick, bool fromCaret = false);
        public delegate void InsertPredictionDelegate(int number);
        public delegate void KnowledgeChange();

        public event MessageDelegate MessageEvent;
        public event RightClickSpellCheck DisplaySpellCheckWindow;
        public event RightClickHomophoneCheck DisplayHomophoneWindow;
        public event SimpleDelegate FocusWindowChanged;
        public event SimpleDelegate RemoveHighlightInWindow;
        public event CheckScreenReading ScreenReadingCheck;
        public event SpellingIgnoreWordsWithNumbers SpellIgnoreNumbers;
        public event SimpleDelegate OfflineSpeechActivated;
        public event SpeechEvent HighlightSpeechEvent;
        public event SpeechPlayEvent HighlightPlayEvent;
        public event SimpleDelegate WordTyped;
        public event HomophoneCheck isThisAHomophone;
        public event SelectedWordChange SelectedWordChanged;
        public event InsertPredictionDelegate PredictionInsert;
        public event KnowledgeChange PredictionKnowledgeChanged;

        private static FunctionBank _instance;

        public static FunctionBank Instance
        {
            get { return _instance ?? (_instance = new FunctionBank()); }
        }

        public object ToolBar { get; set; }
        public string UserPath { get; set; }
        /// <summary>
        /// Nothing in this stub assigns it or WindowTypeWhenSpellDialogOpened, so both always read
        /// NoneSupported, the first member of WindowTypes.
        /// </summary>
        public WindowTypes WindowType { get; private set; }
        public WindowTypes WindowTypeWhenSpellDialogOpened { get; private set; }
        public string WindowTitle { get { return string.Empty; } }
        /// <summary>
        /// Only SetTargetWindow(uint) changes it; the stub keeps the number without looking the
        /// window up or checking that it exists.
        /// </summary>
        public uint getTargetWindowHandle { get; private set; }
        public bool InternalWindow { get; private set; }
        public bool InternalHTML { get; private set; }
        public object WpfInternalWindowObject { get; private set; }
        public SelectionType SelectType { get; set; }
        public HighLightingType HighlightType { get; set; }
        public BackColors BackColor { get; set; }
        public Color ForeColor { get; set; }
        public HomophoneFontColorType HomophoneFontColor { get; set; }
        public bool AutoReadNextBlock { get; set; }
        public bool DaisyIsOpen { get; set; }
        public bool DictReplaceText { get; set; }
        public bool EnterpriseCloseProgressWindow { get; set; }
        public IntPtr MultiLineFocusHandle { get; set; }
        public bool PredictionOpen { get; set; }
        public string PredictionKnowledge { get { return string.Empty; } }
        public bool QuickAccessToggle { get; set; }
        public string ReadOnce { get; set; }
        public bool SpeakAsIType { get; set; }
        public bool SpeakOnEachLetter { get; set; }
        public bool SpeakOnEachSentence { get; set; }
        public bool SpeakOnEachWord { get; set; }
        public bool SpeechAllow { get; set; }
        public bool WebHighlighting { get; set; }
        public string BufferWord { get { return string.Empty; } }

        /// <summary>
        /// Remembers the window to work in.
        /// </summary>
        public void SetTargetWindow(uint handle)
        {
            getTargetWindowHandle = handle;
        }

        /// <summary>
        /// Does nothing here, so getTargetWindowHandle keeps whatever handle was stored last, or 0
        /// if none was.
        /// </summary>
        public void SetTargetWindow()
        {
        }

        public void SetFocusOnTargetWindow()
        {
        }

        /// <summary>
        /// False for every capability, whatever handle was stored.
        /// </summary>
        public bool CheckWindowCapability(Capabilities capability)
        {
            return false;
        }

        public bool IsAnyTextSelected()
        {
            return false;
        }

        public bool IsWordDocTooLarge(bool showMessage)
        {
            return false;
        }

        public string GetSelectionText(bool keepFormatting)
        {
            return string.Empty;
        }

        public string GetCheckItSelectionText(bool keepFormatting)
        {
            return string.Empty;
        }

        public string GetCurrentDocText()
        {
            return string.Empty;
        }

        /// <summary>
        /// The out value is always 0, so a caller never gets an offset into text from this stub.
        /// </summary>
        public string GetCurrentRange(SelectionType selectionType, out int start)
        {
            start = 0;
            return string.Empty;
        }

        public string GetTextReaderText(bool fromStart)
        {
            return string.Empty;
        }

        public void SetSelectionText(string text)
        {
        }

        public void SetRangeText(string text)
        {
        }

        public void InsertPrediction(string word, string fragment, bool addSpace)
        {
        }

        public void SpeechOperation(SpeechFunction function)
        {
        }

        public void ScreenRead(string text, bool isWord = false)
        {
        }

        public void TimerMessage(string text)
        {
        }

        public void HighlightHomophones(SortedList homophones, bool firstPass = true, bool redraw = true)
        {
        }

        public void UnHighlightHomophones(SortedList homophones)
        {
        }

        public void CollectHighlights(object bibliography, bool multiDocument, bool yellow, bool blue, bool green, bool pink, HighlightOrderBy orderBy, StudySkillsColColorsSeparation colorSeparation, StudySkillsColItemsSeparation itemSeparation, STUDYSKILLS_HIGHLIGHTCOLOR colors, bool forResearch)
        {
        }

        public STUDYSKILLS_COLORSEGMENT CollectHighlightsForResearch(object bibliography, HighlightOrderBy sortOrder, bool multiDocument, bool yellow, bool blue, bool green, bool pink, HighlightOrderBy orderBy, StudySkillsColColorsSeparation colorSeparation, StudySkillsColItemsSeparation itemSeparation, STUDYSKILLS_HIGHLIGHTCOLOR colors)
        {
            return new STUDYSKILLS_COLORSEGMENT();
        }

        public bool StudySkillsIsHighlightInCurrentWindow()
        {
            return false;
        }

        public void StudySkillsHighlightYellow()
        {
        }

        public void StudySkillsHighlightBlue()
        {
        }

        public void StudySkillsHighlightGreen()
        {
        }

        public void StudySkillsHighlightPink()
        {
        }

        public void StudySkillsClearHighlight()
        {
        }

        public void StudySkillsClearAll()
        {
        }

        public void Dictionary_Connect(object speechSettings, int mode)
        {
        }

        public void ElectronReader_SendPicturesToDict(System.Collections.Generic.List<byte[]> pictures)
        {
        }

        public void GotoStartOfDocument()
        {
        }

        public void MonitorForSelectedWord()
        {
        }

        public void UnMonitorForSelectedWord()
        {
        }

        public void MoveCursorToEndOfReplacedRange()
        {
        }

        public void MoveandSpeakLastDaisyPara()
        {
        }

        public void OpenOffice_CloseTHOpenOfficeServerEXE()
        {
        }

        public void ReSynchronise()
        {
        }

        public void RemoveAllHighlights()
        {
        }

        public void RemoveEditWindowHighlights()
        {
        }

        public void ResetInternalWindowFlag()
        {
        }

        public void ResetSpellingArrays()
        {
        }

        public void SelectHTMLTextArea()
        {
        }

        public void UnhighlightTextreader()
        {
        }
    }
}
