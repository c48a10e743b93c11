/*
 * Holds the scanner and output options as fields with defaults: 300 DPI, "Color", a 5-second
 * countdown, and brightness and contrast of 50. Each option is exposed through a property whose
 * setter goes through the SettingsPart Set helper. AllResolutions and AllColourModes give the
 * choices offered for DPI and colormode. The setters here do not check values against those lists
 * or against any range. DefaultFilePath and DefaultFileName are plain auto-properties, so changes
 * to them do not pass through Set.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The scanning settings. Each change is announced under the name the toolbar controller
/// reports it by.
/// </summary>
public class ScanningSettings : SettingsPart
{
    private bool adf;
    private bool hideInterface;
    /// <summary>
    /// The default of 300 is one of the values in AllResolutions.
    /// </summary>
    private int dpi = 300;
    /// <summary>
    /// The default matches the first entry of AllColourModes.
    /// </summary>
    private string colorMode = "Color";
    private bool countdown;
    private int countdownInterval = 5;
    private bool coverFirstPage;
    private string deviceName = string.Empty;
    private bool duplex;
    private bool enableWeb;
    private bool enableEpub;
    private bool msWordRetainFormat;
    private bool multipage;
    private bool pdfTextOnly;
    private int scanOutputType;
    private bool showCameras;
    private int brightness = 50;
    private bool autoBrightness;
    private int contrast = 50;
    private bool epubHeadings;
    private bool useSaveLocation;

    public bool ADF
    {
        get => adf;
        set => Set(ref adf, value);
    }

    public bool HideInterface
    {
        get => hideInterface;
        set => Set(ref hideInterface, value);
    }

    public int DPI
    {
        get => dpi;
        // This is the only setter here that passes a name, "dpi", to Set. All the others call Set
        // without one.
        set => Set(ref dpi, value, "dpi");
    }

    /// <summary>
    /// The property name is lower case while the backing field is colorMode. Its values are strings
    /// such as those in AllColourModes.
    /// </summary>
    public string colormode
    {
        get => colorMode;
        set => Set(ref colorMode, value);
    }

    public bool Countdown
    {
        get => countdown;
        set => Set(ref countdown, value);
    }

    /// <summary>
    /// Seconds between pages when counting down.
    /// </summary>
    public int CountdownInterval
    {
        get => countdownInterval;
        set => Set(ref countdownInterval, value);
    }

    public bool CoverFirstPage
    {
        get => coverFirstPage;
        set => Set(ref coverFirstPage, value);
    }

    public string DeviceName
    {
        get => deviceName;
        set => Set(ref deviceName, value);
    }

    public bool Duplex
    {
        get => duplex;
        set => Set(ref duplex, value);
    }

    public bool EnableWeb
    {
        get => enableWeb;
        set => Set(ref enableWeb, value);
    }

    public bool EnableEpub
    {
        get => enableEpub;
        set => Set(ref enableEpub, value);
    }

    public bool MSWordRetainFormat
    {
        get => msWordRetainFormat;
        set => Set(ref msWordRetainFormat, value);
    }

    public bool Multipage
    {
        get => multipage;
        set => Set(ref multipage, value);
    }

    public bool PdfTextOnly
    {
        get => pdfTextOnly;
        set => Set(ref pdfTextOnly, value);
    }

    public int ScanOutputType
    {
        get => scanOutputType;
        set => Set(ref scanOutputType, value);
    }

    public bool ShowCameras
    {
        get => showCameras;
        set => Set(ref showCameras, value);
    }

    /// <summary>
    /// 0 to 100.
    /// </summary>
    public int Brightness
    {
        get => brightness;
        // The value goes to Set without clamping, so callers keep it in the 0 to 100 range. The
        // default of 50 is the midpoint.
        set => Set(ref brightness, value);
    }

    public bool AutoBrightness
    {
        get => autoBrightness;
        set => Set(ref autoBrightness, value);
    }

    /// <summary>
    /// 0 to 100.
    /// </summary>
    public int Contrast
    {
        get => contrast;
        // As with Brightness, the value is not clamped here, and the default is 50.
        set => Set(ref contrast, value);
    }

    /// <summary>
    /// Whether ePub output is divided by headings.
    /// </summary>
    public bool EpubHeadings
    {
        get => epubHeadings;
        set => Set(ref epubHeadings, value);
    }

    /// <summary>
    /// Whether scans are saved in DefaultFilePath.
    /// </summary>
    public bool UseSaveLocation
    {
        get => useSaveLocation;
        set => Set(ref useSaveLocation, value);
    }

    /// <summary>
    /// A new array is built on every read. The values are the DPI choices; the default DPI of 300
    /// is among them.
    /// </summary>
    public IEnumerable<int> AllResolutions => new[] { 150, 200, 300, 400, 600 };

    /// <summary>
    /// A new array is built on every read. "Color" is also the default of colormode.
    /// </summary>
    public IEnumerable<string> AllColourModes => new[] { "Color", "Gray", "BlackAndWhite" };

    /// <summary>
    /// The folder scans are saved in.
    /// </summary>
    public string DefaultFilePath { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

    /// <summary>
    /// The name scans are saved under.
    /// </summary>
    public string DefaultFileName { get; set; } = "Scan";
}
