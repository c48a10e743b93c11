using System;

/// <summary>
/// The user's settings: one instance for the whole application, loaded from and saved to the
/// settings file under the user path.
/// </summary>
public class ApplicationSettings
{
    public static ApplicationSettings Instance { get; set; } = new ApplicationSettings();

    public AppBarSettings AppBar { get; set; } = new AppBarSettings();

    public ScanningSettings Scanning { get; set; } = new ScanningSettings();
}
