// Stand-in for the OCR engine's scan service contract and its option and result types
// (IScanService, ScanInput, RecognitionOptions, OutputOptions, ScannerSettingsOptions,
// ScanResult, ScanAcquireResult, ScanProgressReport), written from the calls of
// OCRScanning.JalnetroScanningComponentAdapter.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace OCRScanning
{
    public interface IScanService : IDisposable
    {
        Task<bool> InitializeAsync(
            string customerProjectId,
            string licenseFilePath,
            string licensePassword,
            string nativeRuntimeRoot,
            CancellationToken cancellationToken);

        Task<ScanResult> ScanAsync(
            ScanInput input,
            RecognitionOptions recognition,
            OutputOptions output,
            CancellationToken cancellationToken,
            IProgress<ScanProgressReport> progress);

        Task<IReadOnlyList<string>> EnumerateScannersAsync(bool includeWiaDevices, CancellationToken cancellationToken);

        Task<ScanAcquireResult> AcquireImagesFromScannerAsync(
            string scannerDeviceId,
            ScannerSettingsOptions settings,
            CancellationToken cancellationToken,
            IProgress<ScanProgressReport> progress);

        Task<int> GetDocumentPageCountAsync(string filePath, CancellationToken cancellationToken);
    }

    /// <summary>What to read: document files, or pages taken from a scanner.</summary>
    public sealed class ScanInput
    {
        public IReadOnlyList<string> FilePaths { get; private set; }

        public string ScannerDeviceId { get; private set; }

        public ScannerSettingsOptions ScannerSettings { get; private set; }

        public static ScanInput FromFiles(IReadOnlyList<string> filePaths)
        {
            return new ScanInput { FilePaths = filePaths };
        }

        public static ScanInput FromScanner(string scannerDeviceId, ScannerSettingsOptions settings)
        {
            return new ScanInput { ScannerDeviceId = scannerDeviceId, ScannerSettings = settings };
        }
    }

    public sealed class RecognitionOptions
    {
        public IReadOnlyList<string> Languages { get; set; }
    }

    public sealed class OutputOptions
    {
        public string ExportFilePath { get; set; }
    }

    public sealed class ScannerSettingsOptions
    {
        public bool MultiplePages { get; set; }

        public bool Duplex { get; set; }

        public bool UseFeeder { get; set; }

        public bool HideInterface { get; set; }

        public int Dpi { get; set; }

        public string ColorMode { get; set; }

        public int CountdownSeconds { get; set; }
    }

    public sealed class ScanResult
    {
        public bool Success { get; set; }

        public string PlainText { get; set; }

        public string ErrorMessage { get; set; }
    }

    public sealed class ScanAcquireResult
    {
        public bool Success { get; set; }

        public IReadOnlyList<string> ImagePaths { get; set; }

        public string ErrorMessage { get; set; }

        public int? ErrorCode { get; set; }
    }

    public sealed class ScanProgressReport
    {
        public int PageIndex { get; set; }

        public int? TotalPages { get; set; }

        public string Message { get; set; }

        public string AcquiredImagePath { get; set; }
    }
}
