namespace Scanning.Ocr.Abstractions
{
    /// <summary>
    /// Chooses the scan window for the toolbar language: Nordic languages scan with the new OCR
    /// engine, all others with the legacy one.
    /// </summary>
    public static class ScanLaunchHelper
    {
        public static ScanOcrEngine ResolveEngine(string language)
        {
            return ScanEngineSelector.IsNordicLanguage(language) ? ScanOcrEngine.NewOcr : ScanOcrEngine.Legacy;
        }
    }
}
