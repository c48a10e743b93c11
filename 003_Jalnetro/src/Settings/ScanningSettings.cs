using System;

/// <summary>
/// The scanning settings. Each change is announced under the name the toolbar controller
/// reports it by.
/// </summary>
public class ScanningSettings : SettingsPart
{
    private bool adf;
    private bool hideInterface;
    private int dpi = 300;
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
        set => Set(ref dpi, value, "dpi");
    }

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
    /// The folder scans are saved in.
    /// </summary>
    public string DefaultFilePath { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

    /// <summary>
    /// The name scans are saved under.
    /// </summary>
    public string DefaultFileName { get; set; } = "Scan";
}
