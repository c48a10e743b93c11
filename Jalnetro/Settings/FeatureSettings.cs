using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The spelling settings and the speller's files in the user folder.
/// </summary>
public class SpellingSettings : SettingsPart
{
    private bool showCheckIt;
    private bool orderByContext = true;
    private bool rightClickMSWord;
    private bool speakSpellingOnHover;

    public bool ShowCheckIt
    {
        get => showCheckIt;
        set => Set(ref showCheckIt, value);
    }

    public bool OrderByContext
    {
        get => orderByContext;
        set => Set(ref orderByContext, value);
    }

    public bool RightClickMSWord
    {
        get => rightClickMSWord;
        set => Set(ref rightClickMSWord, value);
    }

    public bool SpeakSpellingOnHover
    {
        get => speakSpellingOnHover;
        set => Set(ref speakSpellingOnHover, value, "SpeakOnHover");
    }

    /// <summary>
    /// Whether Check It may work inside Word documents.
    /// </summary>
    public bool? CheckItInDocument { get; set; } = true;

    public bool optIgnoreMixedDigits { get; set; } = true;

    /// <summary>
    /// Whether the professional word list is used; offered only to licences that include it.
    /// </summary>
    public bool ProfessionalDictionary { get; set; }

    public string mainAdminCustomDicFileName { get; set; } = string.Empty;

    public string mainAutoCorrectFileName { get; set; } = string.Empty;

    public string mainCacheFileName { get; set; } = string.Empty;

    public string mainCustomDicFileName { get; set; } = string.Empty;

    public string mainMapFileName { get; set; } = string.Empty;

    public string optSpellLogFileName { get; set; } = string.Empty;

    public string optCustomDicFileName { get; set; } = string.Empty;
}

/// <summary>
/// The translator's look, voice speed and languages (short codes such as "en").
/// </summary>
public class TranslationSettings : SettingsPart, RW8.ITranslationSettings
{
    public string BackgroundColor { get; set; } = "#FFFFFF";

    public string ForegroundColor { get; set; } = "#000000";

    public int FontSize { get; set; } = 12;

    /// <summary>
    /// Empty until the first translation, which sets it to "en".
    /// </summary>
    public string FromLanguage { get; set; } = string.Empty;

    public string ToLanguage { get; set; } = "en";

    /// <summary>
    /// VERY_SLOW_SPEED, SLOW_SPEED, MEDIUM_SPEED or FAST_SPEED.
    /// </summary>
    public string VoiceSpeed { get; set; } = "MEDIUM_SPEED";
}

public class ScreenshotReaderSettings : SettingsPart
{
    private AppBarSettings.Screenshot captureBy = AppBarSettings.Screenshot.CaptureByRectangle;
    private AppBarSettings.Screenshot screenshotTo = AppBarSettings.Screenshot.ScreenshotToMSWord;
    private bool appendToMsWordDoc;

    public AppBarSettings.Screenshot CaptureBy
    {
        get => captureBy;
        set => Set(ref captureBy, value);
    }

    public AppBarSettings.Screenshot ScreenshotTo
    {
        get => screenshotTo;
        set => Set(ref screenshotTo, value);
    }

    public bool AppendToMsWordDoc
    {
        get => appendToMsWordDoc;
        set => Set(ref appendToMsWordDoc, value);
    }

    public IEnumerable<AppBarSettings.Screenshot> AllCaptureBy => new[] { AppBarSettings.Screenshot.CaptureByRectangle, AppBarSettings.Screenshot.CaptureByHover, AppBarSettings.Screenshot.CaptureByFreehand };

    public IEnumerable<AppBarSettings.Screenshot> AllScreenshotTo => new[] { AppBarSettings.Screenshot.ScreenshotToMSWord, AppBarSettings.Screenshot.ScreenshotToReader };
}

public class PredictionSettings : SettingsPart
{
    private bool useSpellingForPredictions = true;

    public bool UseSpellingForPredictions
    {
        get => useSpellingForPredictions;
        set => Set(ref useSpellingForPredictions, value);
    }

    public bool InsertSpaceAfterPred { get; set; } = true;

    public bool SpellCheckBeforeLearn { get; set; } = true;

    public bool AutoLearnAsIType { get; set; }

    public bool FollowCursor { get; set; } = true;

    public bool AutoAdjustHeight { get; set; } = true;

    public bool PredictOneWordAhead { get; set; }

    public bool SpeakOnHover { get; set; }

    /// <summary>
    /// What a click on a predicted word does: speak it, or insert it.
    /// </summary>
    public bool SpeakWordWhenClicked { get; set; }

    public bool InsertWordWhenClicked { get; set; } = true;
}

/// <summary>
/// The homophone checker's settings and the words the user told it to ignore.
/// </summary>
public class HomophoneSettings : SettingsPart, RW8.IHomophone
{
    /// <summary>
    /// A colour name of the highlighting engine, e.g. "Yellow".
    /// </summary>
    public string HighlightColour { get; set; } = "Yellow";

    public bool IncludeConfusables { get; set; }

    public bool MoveNext { get; set; } = true;

    public bool BasicDatabase { get; set; }

    public List<string> IgnoreList { get; set; } = new List<string>();

    public void IgnoreListReset()
    {
        IgnoreList.Clear();
    }

    public void AddToIgnoreList(string word)
    {
        if (!IgnoreList.Contains(word))
        {
            IgnoreList.Add(word);
        }
    }

    public string[] getIgnoreArray()
    {
        return IgnoreList.ToArray();
    }
}

public class DictionarySettings : SettingsPart
{
    private bool popupDictionary;
    private string webDictionary = string.Empty;
    private int dictionaryType;

    public bool PopupDictionary
    {
        get => popupDictionary;
        set => Set(ref popupDictionary, value);
    }

    /// <summary>
    /// The menu text of the fact finder site that looks words up on the web.
    /// </summary>
    public string WebDictionary
    {
        get => webDictionary;
        set => Set(ref webDictionary, value);
    }

    /// <summary>
    /// 0 full, 1 children's, 2 simple.
    /// </summary>
    public int DictionaryType
    {
        get => dictionaryType;
        set => Set(ref dictionaryType, value);
    }

    /// <summary>
    /// The menu texts of the fact finder sites: the administrator's, then the user's own.
    /// </summary>
    public IEnumerable<string> AllWebDictionaries => AdminFactFinderSettings.Instance.AdminFactFinderHeadings.SelectMany(heading => heading.AdminFactFinderSites)
        .Concat(ApplicationSettings.Instance.FactFinder.AdminFactFinderSites).Select(site => site.MenuText);
}

/// <summary>
/// The calculators' settings, kept as the text the calculators are given.
/// </summary>
public class CalculatorSettings : SettingsPart
{
    public bool UseScientific { get; set; }

    public string SciAudibleClick { get; set; } = string.Empty;

    public string SciBackColor { get; set; } = string.Empty;

    public string SciForeColor { get; set; } = string.Empty;

    public string SciFunctionColor { get; set; } = string.Empty;

    public string SciHeight { get; set; } = string.Empty;

    public string SciNumberColor { get; set; } = string.Empty;

    public string SciNumberSystem { get; set; } = string.Empty;

    public string SciOperatorColor { get; set; } = string.Empty;

    public string SciShowAudit { get; set; } = string.Empty;

    public string SciSpeechClick { get; set; } = string.Empty;

    public string SciSpeechMouse { get; set; } = string.Empty;

    public string SciTrigType { get; set; } = string.Empty;

    /// <summary>
    /// A whole number; the scientific calculator is never narrower than 8985.
    /// </summary>
    public string SciWidth { get; set; } = "8985";

    public string SmpAudibleClick { get; set; } = string.Empty;

    public string SmpBackColor { get; set; } = string.Empty;

    public string SmpDecimalPlaces { get; set; } = string.Empty;

    public string SmpFontBold { get; set; } = string.Empty;

    public string SmpFontItalic { get; set; } = string.Empty;

    public string SmpFontName { get; set; } = string.Empty;

    public string SmpFontSize { get; set; } = string.Empty;

    public string SmpForeColor { get; set; } = string.Empty;

    public string SmpNumberColor { get; set; } = string.Empty;

    public string SmpOperatorColor { get; set; } = string.Empty;

    public string SmpShowAudit { get; set; } = string.Empty;

    public string SmpSize { get; set; } = string.Empty;

    public string SmpSpeechClick { get; set; } = string.Empty;

    public string SmpSpeechConfirm { get; set; } = string.Empty;

    public string SmpSpeechMouse { get; set; } = string.Empty;

    public string SmpWidth { get; set; } = string.Empty;
}

/// <summary>
/// The user's own fact finder sites and the one last searched.
/// </summary>
public class FactFinderSettings : SettingsPart
{
    public string DefaultSearch { get; set; } = string.Empty;

    public List<AdminFactFinderSite> AdminFactFinderSites { get; set; } = new List<AdminFactFinderSite>();
}

public class VocabularySettings : SettingsPart, RW8.IVocabularySettings
{
    public bool VocabListWindow { get; set; } = true;

    public bool VocabListImages { get; set; } = true;

    public bool VocabListDefinitions { get; set; } = true;
}

public class VoiceNoteSettings : SettingsPart, RW8.IVoiceNoteSettings
{
    private bool insertInDoc;

    public bool InsertInDoc
    {
        get => insertInDoc;
        set => Set(ref insertInDoc, value);
    }
}

/// <summary>
/// The settings part handed to screen masking: the mask shown, and the colour (a colour name or
/// "#AARRGGBB"), opacity and height (0 to 100) of each mask.
/// </summary>
public class ScreenMaskingSettings : SettingsPart
{
    public enum MaskMode
    {
        TintScreen,
        UnderlineTypingLine,
        TintTypingLine,
        ChangePageColour,
        UnderlineCursor
    }

    public MaskMode Mode { get; set; } = MaskMode.TintScreen;

    public string TintScreenColour { get; set; } = "Black";

    public int TintScreenOpacity { get; set; } = 55;

    public bool ReadingLight { get; set; }

    public string ReadingLightColour { get; set; } = "Yellow";

    public int ReadingLightOpacity { get; set; } = 30;

    public int ReadingLightHeight { get; set; } = 60;

    /// <summary>
    /// Whether only the primary screen is tinted.
    /// </summary>
    public bool PrimaryScreen { get; set; }

    public string TintTypingLineColour { get; set; } = "Yellow";

    public int TintTypingLineOpacity { get; set; } = 40;

    public string UnderlineCursorColour { get; set; } = "Red";

    public int UnderlineCursorOpacity { get; set; } = 100;

    public int UnderlineCursorHeight { get; set; } = 4;

    public string UnderlineTypingLineColour { get; set; } = "Red";

    public int UnderlineTypingLineOpacity { get; set; } = 100;

    public int UnderlineTypingLineHeight { get; set; } = 4;

    public string ChangePageColour { get; set; } = "Yellow";

    public int TintWindowOpacity { get; set; } = 30;
}

namespace RW8
{
    /// <summary>
    /// What the study skills highlighters collect, and how the collection is laid out.
    /// </summary>
    public class StudySkillsSettings : SettingsPart, IStudySkillsSettings
    {
        public enum HighlightSep
        {
            sepLine,
            sepNone,
            sepSpace,
            sepTab
        }

        public enum ColorSep
        {
            sepNone,
            sepPage,
            sepLine
        }

        public enum HighlightOrderBy
        {
            ohbColor,
            ohbPosition,
            ohbTime
        }

        public bool CollectYellowHighlight { get; set; } = true;

        public bool CollectBlueHighlight { get; set; } = true;

        public bool CollectGreenHighlight { get; set; } = true;

        public bool CollectPinkHighlight { get; set; } = true;

        public bool MultiDocHighlighting { get; set; }

        public HighlightSep HighlightSeparator { get; set; } = HighlightSep.sepLine;

        public ColorSep ColorSeparator { get; set; } = ColorSep.sepLine;

        public HighlightOrderBy CollectOrder { get; set; } = HighlightOrderBy.ohbColor;
    }
}
