using System;

/// <summary>
/// The scanning settings.
/// </summary>
public class ScanningSettings
{
}
