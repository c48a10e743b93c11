// Stand-in for the OCR engine's production licence. No licence key is held here, so the
// engine always refuses to initialise.
namespace OCRScanning
{
    public static class Abbyy12ProductionLicense
    {
        /// <summary>The licence password handed to the engine: none is installed.</summary>
        public static string GetLicensePasswordForInitialize()
        {
            return string.Empty;
        }
    }
}
