/*
 * Drives the OCR adapter with a recording scan service and checks how requests, scanner settings,
 * progress and results cross between the adapter's types and the engine's. The double captures the
 * input, recognition and output options it is handed, reports one progress step, and returns a
 * preset task, which lets a test hold a scan open and cancel it. In both the finished and the
 * cancelled scan the service is expected to be disposed afterwards. Adapters built without a
 * service cover the paths that need a real, initialized engine.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using OCRScanning;
using Scanning.Ocr.Abstractions;
using Xunit;

namespace OCRScanning.Tests
{
    public class JalnetroScanningComponentAdapterTests
    {
        /// <summary>
        /// One page, one language and one export path, each distinct so every mapped field can be
        /// traced back to its source.
        /// </summary>
        private static OcrDocumentScanRequest Request()
        {
            return new OcrDocumentScanRequest
            {
                SourceFilePaths = new[] { "page1.tif" },
                Languages = new[] { "German" },
                ExportFilePath = "out.docx"
            };
        }

        [Fact]
        public async Task ScanDocumentsMapsRequestAndResultWithProgress()
        {
            // The result task is already complete, so the adapter's await resumes at once.
            var service = new RecordingScanService
            {
                Result = Task.FromResult(new ScanResult { Success = true, PlainText = "text from engine" })
            };
            var progress = new FirstProgress();
            var adapter = new JalnetroScanningComponentAdapter(service);

            OcrScanResult result = await adapter.ScanDocumentsAsync(Request(), CancellationToken.None, progress);

            Assert.True(result.Success);
            Assert.Equal("out.docx", result.ExportFilePath);
            Assert.Equal("text from engine", result.PlainText);
            Assert.Equal(new[] { "page1.tif" }, service.Input.FilePaths);
            Assert.Equal(new[] { "German" }, service.Recognition.Languages);
            Assert.Equal("out.docx", service.Output.ExportFilePath);
            OcrScanProgress reported = await progress.First.Task;
            // The double reports page 3 of 8, which is 37.5 percent; the expected 38 shows the
            // adapter rounds rather than truncates.
            Assert.Equal(38, reported.PercentComplete);
            Assert.Equal("page 3", reported.Message);
            // The adapter disposes the service after a scan, even one that succeeded.
            Assert.True(service.Disposed);
        }

        [Fact]
        public async Task CancelledTokenReportsCancelled()
        {
            var service = new RecordingScanService();
            var adapter = new JalnetroScanningComponentAdapter(service);

            // The token is cancelled before the call, so the scan must not complete; the double
            // also throws on its first line, before it records any input.
            await Assert.ThrowsAnyAsync<OperationCanceledException>(
                () => adapter.ScanDocumentsAsync(Request(), new CancellationToken(true)));
        }

        [Fact]
        public async Task ReleasedServiceReportsCancelled()
        {
            // An uncompleted source holds the scan open so Cancel can run while it is in flight.
            var pending = new TaskCompletionSource<ScanResult>();
            var service = new RecordingScanService { Result = pending.Task };
            var adapter = new JalnetroScanningComponentAdapter(service);

            Task<OcrScanResult> scan = adapter.ScanDocumentsAsync(Request(), CancellationToken.None);
            adapter.Cancel();
            // The engine then finishes successfully, yet the caller must still see cancellation,
            // so a result arriving after Cancel is discarded.
            pending.SetResult(new ScanResult { Success = true, PlainText = "late" });

            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => scan);
            Assert.True(service.Disposed);
        }

        [Fact]
        public async Task ListingScannersBeforeInitializingThrows()
        {
            // The parameterless constructor supplies no service, so listing scanners has to fail
            // until initialization has provided one.
            var adapter = new JalnetroScanningComponentAdapter();

            await Assert.ThrowsAsync<InvalidOperationException>(
                () => adapter.GetScannerNamesAsync(false, CancellationToken.None));
        }

        [Fact]
        public async Task ScanFromScannerHandsDeviceAndScanningSettingsAndMapsResult()
        {
            var service = new RecordingScanService
            {
                Result = Task.FromResult(new ScanResult { Success = true, PlainText = "scanned text" })
            };
            var adapter = new JalnetroScanningComponentAdapter(service);
            // The DPI comes from the shared scanning settings and is expected in the scanner
            // settings handed to the engine.
            ApplicationSettings.Instance.Scanning.DPI = 600;

            // The device id has surrounding spaces that the adapter trims; because the double
            // rejects AcquireImagesFromScannerAsync, this scan has to go through ScanAsync with
            // the device in its input.
            OcrScanResult result = await adapter.ScanFromScannerAsync(Request(), " scanner-1 ", CancellationToken.None);

            Assert.Equal("scanned text", result.PlainText);
            Assert.Equal("scanner-1", service.Input.ScannerDeviceId);
            Assert.Equal(600, service.Input.ScannerSettings.Dpi);
            // A blank id, here a single space, is refused with ArgumentException.
            await Assert.ThrowsAsync<ArgumentException>(
                () => adapter.ScanFromScannerAsync(Request(), " ", CancellationToken.None));
        }

        [Fact]
        public async Task InitializingReportsLicenceFailure()
        {
            var adapter = new JalnetroScanningComponentAdapter();
            // No licence file or password is given, so initialization fails and the reason comes
            // back in the result rather than as an exception.
            var credentials = new OcrEngineCredentials { CustomerProjectId = "project", NativeRuntimeRoot = "runtime" };

            OcrInitResult result = await adapter.EnsureInitializedAsync(credentials, CancellationToken.None);

            Assert.False(result.Success);
            Assert.Contains("failed to initialize", result.FailureReason);
            // The failure reason includes the native runtime root that was given.
            Assert.Contains("Runtime: runtime", result.FailureReason);
        }

        private sealed class FirstProgress : IProgress<OcrScanProgress>
        {
            /// <summary>
            /// TrySetResult keeps the first report and lets later ones pass without error.
            /// </summary>
            public readonly TaskCompletionSource<OcrScanProgress> First = new TaskCompletionSource<OcrScanProgress>();

            public void Report(OcrScanProgress value)
            {
                First.TrySetResult(value);
            }
        }

        /// <summary>Test double of the engine's scan service: records what the adapter hands it.</summary>
        private sealed class RecordingScanService : IScanService
        {
            /// <summary>
            /// Defaults to a completed, empty result, so tests that only check cancellation need no
            /// setup.
            /// </summary>
            public Task<ScanResult> Result = Task.FromResult(new ScanResult());
            public ScanInput Input;
            public RecognitionOptions Recognition;
            public OutputOptions Output;
            public bool Disposed;

            public Task<ScanResult> ScanAsync(
                ScanInput input,
                RecognitionOptions recognition,
                OutputOptions output,
                CancellationToken cancellationToken,
                IProgress<ScanProgressReport> progress)
            {
                // Checked before anything is recorded, so a cancelled call leaves Input,
                // Recognition and Output null.
                cancellationToken.ThrowIfCancellationRequested();
                Input = input;
                Recognition = recognition;
                Output = output;
                // Reported synchronously inside the call; the null check covers an adapter that
                // passes no progress.
                progress?.Report(new ScanProgressReport { PageIndex = 3, TotalPages = 8, Message = "page 3" });
                return Result;
            }

            /// <summary>
            /// The remaining engine calls throw, so a test reaching any of them fails, which pins
            /// the scans to ScanAsync and Dispose.
            /// </summary>
            public Task<bool> InitializeAsync(string customerProjectId, string licenseFilePath, string licensePassword, string nativeRuntimeRoot, CancellationToken cancellationToken)
            {
                throw new NotSupportedException();
            }

            public Task<IReadOnlyList<string>> EnumerateScannersAsync(bool includeWiaDevices, CancellationToken cancellationToken)
            {
                throw new NotSupportedException();
            }

            public Task<ScanAcquireResult> AcquireImagesFromScannerAsync(string scannerDeviceId, ScannerSettingsOptions settings, CancellationToken cancellationToken, IProgress<ScanProgressReport> progress)
            {
                throw new NotSupportedException();
            }

            public Task<int> GetDocumentPageCountAsync(string filePath, CancellationToken cancellationToken)
            {
                throw new NotSupportedException();
            }

            public void Dispose()
            {
                Disposed = true;
            }
        }
    }
}
