namespace Scanning.Ocr.Abstractions
{
    /// <summary>
    /// Builds scanner settings from the user's scanning settings.
    /// </summary>
    public static class OcrScannerSettingsMapper
    {
        /// <summary>
        /// Resolution, colour, feeder and interface come from the user's settings; page count,
        /// sides and countdown from the caller.
        /// </summary>
        public static OcrScannerSettings ToScannerSettings(
            ScanningSettings settings,
            bool multiplePages,
            bool duplex,
            int countdownSeconds)
        {
            return new OcrScannerSettings
            {
                MultiplePages = multiplePages,
                Duplex = duplex,
                CountdownSeconds = countdownSeconds,
                UseFeeder = settings.ADF,
                HideInterface = settings.HideInterface,
                Dpi = settings.DPI,
                ColorMode = settings.colormode
            };
        }
    }
}
