/*
 * Translates the toolbar's OCR request and scanner settings into the option objects of the OCR
 * abstractions. Values are copied one-to-one, with no checks and no added defaults. Each request
 * method reads a different part of the request, so a caller builds the full set of options by
 * calling all three with the same request.
 */
using Scanning.Ocr.Abstractions;

namespace OCRScanning
{
    /// <summary>
    /// Maps the toolbar's OCR requests and scanner settings to the OCR engine's options.
    /// </summary>
    internal static class OcrComponentsMapping
    {
        public static ScanInput ToScanInput(OcrDocumentScanRequest request)
        {
            // The source file paths become the scan input as they are. Nothing here checks that
            // the list is non-empty.
            return ScanInput.FromFiles(request.SourceFilePaths);
        }

        public static RecognitionOptions ToRecognitionOptions(OcrDocumentScanRequest request)
        {
            return new RecognitionOptions { Languages = request.Languages };
        }

        public static OutputOptions ToOutputOptions(OcrDocumentScanRequest request)
        {
            return new OutputOptions { ExportFilePath = request.ExportFilePath };
        }

        public static ScannerSettingsOptions ToScannerSettingsOptions(OcrScannerSettings settings)
        {
            // Each scanner setting is copied across unchanged. For example, CountdownSeconds
            // carries the countdown length without any conversion or range check.
            return new ScannerSettingsOptions
            {
                MultiplePages = settings.MultiplePages,
                Duplex = settings.Duplex,
                UseFeeder = settings.UseFeeder,
                HideInterface = settings.HideInterface,
                Dpi = settings.Dpi,
                ColorMode = settings.ColorMode,
                CountdownSeconds = settings.CountdownSeconds
            };
        }
    }
}
