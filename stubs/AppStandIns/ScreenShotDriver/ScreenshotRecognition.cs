// Stand-in for the screenshot reader's OCR launch of the larger product (ScreenShotDriver): it picks
// the recognition engine for the toolbar language, traces the sessions, and starts a recognition
// provider over the toolbar's own OCR scanning adapter (OCRScanning.JalnetroScanningComponentAdapter),
// which reads a screenshot saved as a picture file and writes its text as RTF.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using OCRScanning;
using Scanning.Ocr.Abstractions;

namespace Scanning.Ocr.Abstractions
{
    /// <summary>Recognises the text of a screenshot.</summary>
    public interface IOcrRecognitionProvider : IDisposable
    {
        OcrEngineKind EngineKind { get; }

        IReadOnlyList<string> Languages { get; set; }

        /// <summary>Reads the picture file and writes its text as RTF to the export file.</summary>
        Task<OcrScanResult> RecognizeAsync(string imagePath, string exportFilePath);
    }

    public static class ScreenshotEngineSelector
    {
        /// <summary>Every toolbar language is read by the one OCR engine of the scanning adapter.</summary>
        public static OcrEngineKind Resolve(string language)
        {
            return OcrEngineKind.Abbyy12;
        }
    }

    public static class ScreenshotEngineTrace
    {
        public static void LogLaunch(OcrEngineKind engine, string language)
        {
            Trace.WriteLine("Screenshot OCR: launch with " + engine + " for " + language + ".");
        }

        public static void LogLaunchError(OcrEngineKind engine, string error)
        {
            Trace.WriteLine("Screenshot OCR: " + engine + " could not start: " + error);
        }

        public static void LogSessionClosed(OcrEngineKind engine)
        {
            Trace.WriteLine("Screenshot OCR: " + engine + " session closed.");
        }
    }
}

namespace ScreenShotDriver
{
    public static class ScreenshotRecognitionLaunchHelper
    {
        /// <summary>Starts the OCR engine for a screenshot session; returns null, with the reason, when it cannot start.</summary>
        public static IOcrRecognitionProvider CreateProviderForSession(string language, out string launchError)
        {
            var adapter = new JalnetroScanningComponentAdapter();
            var credentials = new OcrEngineCredentials
            {
                CustomerProjectId = string.Empty,
                LicenseFilePath = string.Empty,
                NativeRuntimeRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Jalnetro", "ABBYY12")
            };
            try
            {
                // The engine starts on a worker thread so the toolbar's thread is not the one waited on.
                OcrInitResult init = Task.Run(() => adapter.EnsureInitializedAsync(credentials, CancellationToken.None)).GetAwaiter().GetResult();
                if (init.Success)
                {
                    launchError = null;
                    var provider = new ScanningRecognitionProvider(adapter, credentials);
                    provider.Languages = ScanningLanguageResolver.GetLanguages(ApplicationSettings.Instance.CurrentPath.AdminPath, language, out _);
                    return provider;
                }
                launchError = init.FailureReason;
            }
            catch (Exception ex)
            {
                launchError = ex.Message;
            }
            adapter.Dispose();
            return null;
        }

        /// <summary>Takes up the current toolbar language's OCR languages.</summary>
        public static void RefreshRecognitionOptions(IOcrRecognitionProvider provider)
        {
            provider.Languages = ScanningLanguageResolver.GetLanguages(ApplicationSettings.Instance.CurrentPath.AdminPath);
        }

        private sealed class ScanningRecognitionProvider : IOcrRecognitionProvider
        {
            private readonly JalnetroScanningComponentAdapter _adapter;
            private readonly OcrEngineCredentials _credentials;

            public ScanningRecognitionProvider(JalnetroScanningComponentAdapter adapter, OcrEngineCredentials credentials)
            {
                _adapter = adapter;
                _credentials = credentials;
            }

            public OcrEngineKind EngineKind
            {
                get { return _adapter.EngineKind; }
            }

            public IReadOnlyList<string> Languages { get; set; }

            public Task<OcrScanResult> RecognizeAsync(string imagePath, string exportFilePath)
            {
                var request = new OcrDocumentScanRequest
                {
                    SourceFilePaths = new[] { imagePath },
                    Languages = Languages,
                    ExportFilePath = exportFilePath,
                    Credentials = _credentials
                };
                return _adapter.ScanDocumentsAsync(request, CancellationToken.None);
            }

            public void Dispose()
            {
                _adapter.Dispose();
            }
        }
    }
}
