using System.Collections.Generic;

namespace Scanning.Ocr.Abstractions
{
    /// <summary>The OCR engine behind a provider.</summary>
    public enum OcrEngineKind
    {
        Abbyy12
    }

    /// <summary>The scan window the toolbar opens: the older scanning engine or the new OCR one.</summary>
    public enum ScanOcrEngine
    {
        Legacy,
        NewOcr
    }

    /// <summary>What the engine needs to start: the project id, licence file and runtime folder.</summary>
    public sealed class OcrEngineCredentials
    {
        public string CustomerProjectId { get; set; }

        public string LicenseFilePath { get; set; }

        public string NativeRuntimeRoot { get; set; }
    }

    public sealed class OcrInitResult
    {
        public bool Success { get; private set; }

        public string FailureReason { get; private set; }

        public static OcrInitResult Ok()
        {
            return new OcrInitResult { Success = true };
        }

        public static OcrInitResult Fail(string reason)
        {
            return new OcrInitResult { Success = false, FailureReason = reason };
        }
    }

    /// <summary>
    /// A document scan: the files to read, the OCR languages, the file to export to, and the
    /// credentials used when the engine is not yet initialised.
    /// </summary>
    public sealed class OcrDocumentScanRequest
    {
        public IReadOnlyList<string> SourceFilePaths { get; set; }

        public IReadOnlyList<string> Languages { get; set; }

        public string ExportFilePath { get; set; }

        public OcrEngineCredentials Credentials { get; set; }
    }

    public sealed class OcrScanResult
    {
        public bool Success { get; private set; }

        public string ExportFilePath { get; private set; }

        public bool Cancelled { get; private set; }

        public string PlainText { get; private set; }

        public string ErrorMessage { get; private set; }

        public static OcrScanResult Succeeded(string exportFilePath, bool cancelled, string plainText)
        {
            return new OcrScanResult
            {
                Success = true,
                ExportFilePath = exportFilePath,
                Cancelled = cancelled,
                PlainText = plainText
            };
        }

        public static OcrScanResult Failed(string errorMessage)
        {
            return new OcrScanResult { ErrorMessage = errorMessage };
        }
    }

    public sealed class OcrScanProgress
    {
        public int PercentComplete { get; set; }

        public string Message { get; set; }

        public string AcquiredImagePath { get; set; }
    }

    /// <summary>How the scanner takes its pages.</summary>
    public sealed class OcrScannerSettings
    {
        public bool MultiplePages { get; set; }

        public bool Duplex { get; set; }

        public bool UseFeeder { get; set; }

        public bool HideInterface { get; set; }

        public int Dpi { get; set; }

        public string ColorMode { get; set; }

        /// <summary>Seconds to wait before each page; 0 takes the page at once.</summary>
        public int CountdownSeconds { get; set; }
    }

    public sealed class OcrAcquireResult
    {
        public bool Success { get; private set; }

        public IReadOnlyList<string> ImagePaths { get; private set; }

        public string ErrorMessage { get; private set; }

        public int? ErrorCode { get; private set; }

        public static OcrAcquireResult Succeeded(IReadOnlyList<string> imagePaths)
        {
            return new OcrAcquireResult { Success = true, ImagePaths = imagePaths };
        }

        public static OcrAcquireResult Failed(string errorMessage, int? errorCode)
        {
            return new OcrAcquireResult { ErrorMessage = errorMessage, ErrorCode = errorCode };
        }
    }
}
