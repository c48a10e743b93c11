using System;

/// <summary>
/// The toolbar's own settings.
/// </summary>
public class AppBarSettings
{
    public string Language { get; set; } = "en-GB";
}
