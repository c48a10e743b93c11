using System;

namespace Scanning.Ocr.Abstractions
{
    /// <summary>
    /// Tells which toolbar languages are Nordic: these scan with the new OCR engine and their own
    /// OCR language.
    /// </summary>
    public static class ScanEngineSelector
    {
        private static readonly string[] NordicLanguages = { "sv-SE", "da-DK", "nb-NO", "nn-NO" };

        public static bool IsNordicLanguage(string language)
        {
            return Array.Exists(NordicLanguages, nordic => string.Equals(nordic, language, StringComparison.OrdinalIgnoreCase));
        }
    }
}
