using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

/// <summary>
/// The speech settings: voice, reading and highlighting, and the user's pronunciations.
/// </summary>
public class SpeechSettings : SettingsPart, RW8.IVoiceSettings
{
    private string currentVoice = string.Empty;
    private int voiceSpeed = 50;
    private int voicePitch = 50;
    private int voiceVolume = 100;
    private int wordPause;
    private bool useVoiceSpeedHotKey;
    private bool screenReadingEnabled;
    private bool readTheWeb;
    private bool continuousReading;
    private bool speakAsIType;
    private bool speakOnEachLetter;
    private bool speakOnEachWord;
    private bool speakOnEachSentence;
    private string highlightingBackColour = "Yellow";
    private string highlightingForeColour = "Black";
    private int highlightingMethod;
    private int selectionType;
    private bool useSpeechWithDragon;
    private string textReaderOneWordDisplayFont = "Segoe UI";
    private int textReaderOneWordDisplayFontSize = 48;
    private ObservableCollection<PronunciationItem> pronunciationItems;

    public SpeechSettings()
    {
        PronunciationItems = new ObservableCollection<PronunciationItem>();
    }

    /// <summary>
    /// Raised when one of the pronunciations is edited.
    /// </summary>
    public event EventHandler PronunciationItemChanged;

    public string CurrentVoice
    {
        get => currentVoice;
        set => Set(ref currentVoice, value);
    }

    /// <summary>
    /// 0 (slowest) to 100 (fastest).
    /// </summary>
    public int VoiceSpeed
    {
        get => voiceSpeed;
        set => Set(ref voiceSpeed, value);
    }

    public int VoicePitch
    {
        get => voicePitch;
        set => Set(ref voicePitch, value);
    }

    public int VoiceVolume
    {
        get => voiceVolume;
        set => Set(ref voiceVolume, value);
    }

    public int WordPause
    {
        get => wordPause;
        set => Set(ref wordPause, value);
    }

    public bool UseVoiceSpeedHotKey
    {
        get => useVoiceSpeedHotKey;
        set => Set(ref useVoiceSpeedHotKey, value);
    }

    public bool ScreenReadingEnabled
    {
        get => screenReadingEnabled;
        set => Set(ref screenReadingEnabled, value);
    }

    public bool ReadTheWeb
    {
        get => readTheWeb;
        set => Set(ref readTheWeb, value);
    }

    /// <summary>
    /// Whether the toolbar's own windows may speak the words they are given.
    /// </summary>
    public bool IsInstructionSpeechEnabled { get; set; } = true;

    public bool ContinuousReading
    {
        get => continuousReading;
        set => Set(ref continuousReading, value);
    }

    public bool SpeakAsIType
    {
        get => speakAsIType;
        set => Set(ref speakAsIType, value);
    }

    public bool SpeakOnEachLetter
    {
        get => speakOnEachLetter;
        set => Set(ref speakOnEachLetter, value);
    }

    public bool SpeakOnEachWord
    {
        get => speakOnEachWord;
        set => Set(ref speakOnEachWord, value);
    }

    public bool SpeakOnEachSentence
    {
        get => speakOnEachSentence;
        set => Set(ref speakOnEachSentence, value);
    }

    /// <summary>
    /// A colour name, e.g. "Yellow".
    /// </summary>
    public string HighlightingBackColour
    {
        get => highlightingBackColour;
        set => Set(ref highlightingBackColour, value);
    }

    public string HighlightingForeColour
    {
        get => highlightingForeColour;
        set => Set(ref highlightingForeColour, value);
    }

    /// <summary>
    /// The highlighting engine's HighLightingType, as a number.
    /// </summary>
    public int HighlightingMethod
    {
        get => highlightingMethod;
        set => Set(ref highlightingMethod, value);
    }

    /// <summary>
    /// The highlighting engine's SelectionType, as a number.
    /// </summary>
    public int SelectionType
    {
        get => selectionType;
        set => Set(ref selectionType, value);
    }

    /// <summary>
    /// Whether speech works alongside Dragon NaturallySpeaking.
    /// </summary>
    public bool UseSpeechWithDragon
    {
        get => useSpeechWithDragon;
        set => Set(ref useSpeechWithDragon, value);
    }

    /// <summary>
    /// The font family name of the text reader's one word display.
    /// </summary>
    public string TextReaderOneWordDisplayFont
    {
        get => textReaderOneWordDisplayFont;
        set => Set(ref textReaderOneWordDisplayFont, value);
    }

    public int TextReaderOneWordDisplayFontSize
    {
        get => textReaderOneWordDisplayFontSize;
        set => Set(ref textReaderOneWordDisplayFontSize, value);
    }

    /// <summary>
    /// The highlighting engine's HighLightingType names, in the order of their numbers.
    /// </summary>
    public IEnumerable<string> AllHighlightingMethods => Enum.GetNames(typeof(Highlighter.FunctionBank.HighLightingType));

    public IEnumerable<string> AllHighlightingColours => Enum.GetNames(typeof(Highlighter.FunctionBank.BackColors));

    public IEnumerable<int> AllFontSizes => new[] { 24, 36, 48, 72, 96 };

    public List<ScreenReadItem> ScreenReadItems { get; set; } = new List<ScreenReadItem>
    {
        new ScreenReadItem { ItemName = "ButtonAndClient", ReadItem = true },
        new ScreenReadItem { ItemName = "List", ReadItem = true },
        new ScreenReadItem { ItemName = "Menu", ReadItem = true },
        new ScreenReadItem { ItemName = "PaneAndText", ReadItem = true },
        new ScreenReadItem { ItemName = "Other", ReadItem = true }
    };

    /// <summary>
    /// The user's own pronunciations; edits to any of them raise PronunciationItemChanged.
    /// </summary>
    public ObservableCollection<PronunciationItem> PronunciationItems
    {
        get => pronunciationItems;
        set
        {
            if (pronunciationItems != null)
            {
                pronunciationItems.CollectionChanged -= PronunciationItems_CollectionChanged;
            }
            pronunciationItems = value;
            pronunciationItems.CollectionChanged += PronunciationItems_CollectionChanged;
            foreach (PronunciationItem item in pronunciationItems)
            {
                item.PropertyChanged += PronunciationItem_PropertyChanged;
            }
        }
    }

    private void PronunciationItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.NewItems != null)
        {
            foreach (PronunciationItem item in e.NewItems)
            {
                item.PropertyChanged += PronunciationItem_PropertyChanged;
            }
        }
        if (e.OldItems != null)
        {
            foreach (PronunciationItem item in e.OldItems)
            {
                item.PropertyChanged -= PronunciationItem_PropertyChanged;
            }
        }
    }

    private void PronunciationItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        PronunciationItemChanged?.Invoke(sender, EventArgs.Empty);
    }
}

/// <summary>
/// A word and how the voice should say it.
/// </summary>
public class PronunciationItem : SettingsPart
{
    private string originalWord = string.Empty;
    private string pronunciation = string.Empty;

    public string OriginalWord
    {
        get => originalWord;
        set => Set(ref originalWord, value);
    }

    public string Pronunciation
    {
        get => pronunciation;
        set => Set(ref pronunciation, value);
    }
}

/// <summary>
/// Whether screen reading reads one kind of screen item, named after the screen reader's role
/// type.
/// </summary>
public class ScreenReadItem
{
    public string ItemName { get; set; }

    public bool ReadItem { get; set; }
}
