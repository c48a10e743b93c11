using System.Collections.Generic;
using System.Drawing;
using System.Linq;

/// <summary>
/// The toolbar's own settings: its language, place, look, buttons and hotkeys, and the modes it
/// runs in.
/// </summary>
public class AppBarSettings : SettingsPart, RW8.IToolbarSettings, RW8.ILanguageSettings
{
    public enum BibliographyFormat
    {
        bibAPA,
        bibChicago,
        bibHarvard,
        bibMLA,
        bibNone
    }

    public enum Marketplace
    {
        International,
        UK,
        Workplace
    }

    /// <summary>
    /// How the screenshot reader captures, and where it sends what it read.
    /// </summary>
    public enum Screenshot
    {
        CaptureByRectangle,
        CaptureByHover,
        CaptureByFreehand,
        ScreenshotToMSWord,
        ScreenshotToReader
    }

    /// <summary>
    /// The features the toolbar offers by default, by their button tag.
    /// </summary>
    private static readonly string[] DefaultFeatures =
    {
        "Play", "Pause", "Stop", "Spell", "CheckIt", "Homophones", "Prediction", "Dictionary",
        "ImageDictionary", "TalkAndType", "TalkAndTypeDictation", "Translator", "Calculator",
        "FactFinder", "ResearchFolder", "ScreenMasking", "ScreenshotReader_", "Scan", "AudioMaker", "VoiceNote",
        "VocabList", "StudyYellow", "StudyBlue", "StudyGreen", "StudyPink", "StudyCollect",
        "StudyClear", "WordCloud", "PDFAloud"
    };

    /// <summary>
    /// The functions a hotkey can run, by the names the listener's hotkey handler knows; a new
    /// user has no key combination for any of them.
    /// </summary>
    private static readonly string[] DefaultHotKeyFunctions =
    {
        "Spelling", "Check It", "Prediction", "Dictionary", "Pop-up Dictionary", "Picture Dictionary",
        "Rewind Speech", "Speak Current", "Pause Speech", "Fast Forward Speech", "Stop Speech",
        "Scan Text", "Audio Maker", "Talk&Type", "Translator", "Keyboard Access to Read&Write", "Help",
        "Screenshot Reader", "Highlight Yellow", "Highlight Blue", "Highlight Green", "Highlight Pink",
        "Erase Highlights", "Collect Highlights", "Vocabulary", "PDF Reader", "Screen Masking",
        "Voice Note", "Read the Web"
    };

    public AppBarSettings()
    {
        for (int i = 0; i < DefaultFeatures.Length; i++)
        {
            thButtons.Add(new thButton(DefaultFeatures[i], "Toolbar" + DefaultFeatures[i], true, DefaultFeatures[i], i));
        }
    }

    private string language = "en-GB";
    private bool lockDownMode;
    private bool examMode;
    private bool useWorkplaceTheme;
    private bool runOnStartUp;
    private int dockType = 1;
    private int width = 800;
    private string toolbarIconSize = "Medium";
    private bool showText = true;
    private string toolbarBackColour = "Blue";
    private string toolbarIconSet = "Clear";
    private string workplaceTheme = "#3B4956";

    public string Language
    {
        get => language;
        set => Set(ref language, value);
    }

    public bool LockDownMode
    {
        get => lockDownMode;
        set => Set(ref lockDownMode, value);
    }

    public bool ExamMode
    {
        get => examMode;
        set => Set(ref examMode, value);
    }

    public bool UseWorkplaceTheme
    {
        get => useWorkplaceTheme;
        set => Set(ref useWorkplaceTheme, value);
    }

    public bool RunOnStartUp
    {
        get => runOnStartUp;
        set => Set(ref runOnStartUp, value);
    }

    /// <summary>
    /// The docked edge: 0 left, 1 top, 2 right, 3 bottom, 5 floating. A change is also announced
    /// as "DockType-" and the new value.
    /// </summary>
    public int DockType
    {
        get => dockType;
        set
        {
            if (dockType != value)
            {
                Set(ref dockType, value);
                OnPropertyChanged("DockType-" + value);
            }
        }
    }

    public int Width
    {
        get => width;
        set => Set(ref width, value);
    }

    public string ToolbarIconSize
    {
        get => toolbarIconSize;
        set => Set(ref toolbarIconSize, value, "IconSize");
    }

    public bool ShowText
    {
        get => showText;
        set => Set(ref showText, value);
    }

    public string optToolbarBackColour
    {
        get => toolbarBackColour;
        set => Set(ref toolbarBackColour, value);
    }

    public string ToolbarIconSet
    {
        get => toolbarIconSet;
        set => Set(ref toolbarIconSet, value);
    }

    public string WorkplaceTheme
    {
        get => workplaceTheme;
        set => Set(ref workplaceTheme, value, "WorkplaceToolbarTheme");
    }

    public BibliographyFormat Bibliography { get; set; } = BibliographyFormat.bibAPA;

    public Marketplace Market { get; set; } = Marketplace.International;

    public bool NewToolbarOption { get; set; }

    public bool optToolbarAutoHide { get; set; }

    public bool optToolbarTranslucent { get; set; }

    public string optToolbarButtonGroupNameCurrent { get; set; } = "All Features";

    public int FloatWidth { get; set; } = 800;

    public Point StartupPosition { get; set; }

    public bool Hidden { get; set; }

    /// <summary>
    /// Where the discoverability tab sits along the docked edge, as a fraction of its length;
    /// null until it is first placed.
    /// </summary>
    public double? DiscoverabilityTabLocation { get; set; }

    public bool SuppressSettingsIndicator { get; set; }

    public bool SuppressUpgradeIndicator { get; set; }

    public string DefaultExamFilesDirectoryPath { get; set; } = string.Empty;

    /// <summary>
    /// The settings window password, encrypted.
    /// </summary>
    public string SettingsWindow { get; set; } = string.Empty;

    public List<thButton> thButtons { get; set; } = new List<thButton>();

    public List<ButtonGroupItem> ButtonGroupItems { get; set; } = new List<ButtonGroupItem>();

    public HotKeyItem[] HotKeyItems { get; set; } = DefaultHotKeyFunctions.Select(function => new HotKeyItem { sFunction = function, sHotKey = string.Empty }).ToArray();

    /// <summary>
    /// The feature switches, one for each toolbar button.
    /// </summary>
    public IEnumerable<FeatureItem> FeatureItems => thButtons;

    public IEnumerable<string> AllIconSizes => new[] { "Small", "Medium", "Large" };

    public IEnumerable<string> AllIconSets => new[] { "Clear", "Colour" };

    /// <summary>
    /// Replaces the button of the same name, or adds it when there is none.
    /// </summary>
    public void ButtonUpdateItem(thButton button)
    {
        int index = thButtons.FindIndex(b => b.sName == button.sName);
        if (index >= 0)
        {
            thButtons[index] = button;
        }
        else
        {
            thButtons.Add(button);
        }
    }
}

/// <summary>
/// A feature switch: the feature's name, the resource key of its display name, and whether it is
/// on.
/// </summary>
public class FeatureItem
{
    public string sName { get; set; }

    public string sUIName { get; set; }

    public bool sStatus { get; set; }
}

/// <summary>
/// A toolbar button: its feature switch, icon resource key and place on the toolbar.
/// </summary>
public class thButton : FeatureItem
{
    public thButton()
    {
    }

    public thButton(string sName, string sUIName, bool sStatus, string sIconName, int iIndex)
    {
        this.sName = sName;
        this.sUIName = sUIName;
        this.sStatus = sStatus;
        this.sIconName = sIconName;
        this.iIndex = iIndex;
    }

    public string sIconName { get; set; }

    public int iIndex { get; set; }
}

/// <summary>
/// A hotkey: the function it runs and its key combination.
/// </summary>
public class HotKeyItem
{
    public string sFunction { get; set; }

    /// <summary>
    /// The combination as shown, e.g. "Ctrl+Shift+P"; empty when the function has no hotkey.
    /// </summary>
    public string sHotKey { get; set; }

    /// <summary>
    /// The name of the System.Windows.Forms.Keys value.
    /// </summary>
    public string sKeyName { get; set; }

    public bool blnCtrl { get; set; }

    public bool blnShift { get; set; }

    public bool blnAlt { get; set; }
}

/// <summary>
/// A named set of toolbar buttons and whether each is shown.
/// </summary>
public class ButtonGroupItem
{
    public string sButtonGroupName { get; set; }

    public List<ToolbarButtonItem> ToolbarButtonGroupItems { get; set; } = new List<ToolbarButtonItem>();
}

public class ToolbarButtonItem
{
    public string sButtonName { get; set; }

    public bool blnIsVisible { get; set; }
}

/// <summary>
/// The hotkey settings page's view of the settings.
/// </summary>
public interface IHotKeySettings
{
}
