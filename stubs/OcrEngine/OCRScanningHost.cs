// Stand-in for the OCR engine's host process (OCRScanningHost) and the scan service it serves.
// No engine runtime is hosted: the service refuses to initialise without a valid licence, and
// refuses all work until it is initialised.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace OCRScanning
{
    public static class OCRScanningHost
    {
        /// <summary>Starts the engine host and returns its scan service.</summary>
        public static Task<IScanService> CreateAsync()
        {
            return Task.FromResult<IScanService>(new HostedScanService());
        }

        /// <summary>Waits until the host's IPC channel is ready; there is no child process here.</summary>
        public static Task WaitForChildIpcReadyAsync(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            return Task.CompletedTask;
        }

        private sealed class HostedScanService : IScanService
        {
            private const string NotInitialized = "The OCR engine is not initialized.";

            public Task<bool> InitializeAsync(
                string customerProjectId,
                string licenseFilePath,
                string licensePassword,
                string nativeRuntimeRoot,
                CancellationToken cancellationToken)
            {
                cancellationToken.ThrowIfCancellationRequested();
                Trace.WriteLine(string.IsNullOrEmpty(licensePassword)
                    ? "OCR engine: no valid licence, initialization refused."
                    : "OCR engine: runtime not found under " + nativeRuntimeRoot + ", initialization refused.");
                return Task.FromResult(false);
            }

            public Task<ScanResult> ScanAsync(
                ScanInput input,
                RecognitionOptions recognition,
                OutputOptions output,
                CancellationToken cancellationToken,
                IProgress<ScanProgressReport> progress)
            {
                return Task.FromResult(new ScanResult { Success = false, ErrorMessage = NotInitialized });
            }

            public Task<IReadOnlyList<string>> EnumerateScannersAsync(bool includeWiaDevices, CancellationToken cancellationToken)
            {
                throw new InvalidOperationException(NotInitialized);
            }

            public Task<ScanAcquireResult> AcquireImagesFromScannerAsync(
                string scannerDeviceId,
                ScannerSettingsOptions settings,
                CancellationToken cancellationToken,
                IProgress<ScanProgressReport> progress)
            {
                return Task.FromResult(new ScanAcquireResult { Success = false, ErrorMessage = NotInitialized });
            }

            public Task<int> GetDocumentPageCountAsync(string filePath, CancellationToken cancellationToken)
            {
                throw new InvalidOperationException(NotInitialized);
            }

            public void Dispose()
            {
            }
        }
    }
}
