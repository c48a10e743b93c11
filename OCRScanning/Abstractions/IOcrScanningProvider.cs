using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Scanning.Ocr.Abstractions
{
    /// <summary>
    /// The toolbar's OCR provider: initialises an engine, scans documents or scanner pages,
    /// lists scanners, acquires images and counts pages.
    /// </summary>
    public interface IOcrScanningProvider
    {
        OcrEngineKind EngineKind { get; }

        Task<OcrInitResult> EnsureInitializedAsync(OcrEngineCredentials credentials, CancellationToken cancellationToken);

        Task<OcrScanResult> ScanDocumentsAsync(
            OcrDocumentScanRequest request,
            CancellationToken cancellationToken,
            IProgress<OcrScanProgress> progress = null);

        Task<IReadOnlyList<string>> GetScannerNamesAsync(bool includeWiaDevices, CancellationToken cancellationToken);

        Task<OcrScanResult> ScanFromScannerAsync(
            OcrDocumentScanRequest request,
            string scannerDeviceId,
            CancellationToken cancellationToken,
            IProgress<OcrScanProgress> progress = null);

        Task<OcrAcquireResult> AcquireImagesFromScannerAsync(
            string scannerDeviceId,
            OcrScannerSettings settings,
            CancellationToken cancellationToken,
            IProgress<OcrScanProgress> progress = null);

        Task<int> GetDocumentPageCountAsync(string filePath, CancellationToken cancellationToken);

        /// <summary>Stops whatever the provider is doing and releases its engine.</summary>
        void Cancel();
    }
}
