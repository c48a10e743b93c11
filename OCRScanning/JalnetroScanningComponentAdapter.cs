using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Scanning.Ocr.Abstractions;

namespace OCRScanning
{
    /// <summary>
    /// Maps reader <see cref="IOcrScanningProvider"/> scanning calls to the ABBYY
    /// <see cref="IScanService"/> implementation.
    /// </summary>
    public sealed class JalnetroScanningComponentAdapter : IOcrScanningProvider, IDisposable
    {
        /// <summary>
        /// Guards the service slot, the initialized flag and the generation; every TryDispose call
        /// happens after this lock is left, so a slow or failing dispose never runs while the lock
        /// is held.
        /// </summary>
        private readonly object _serviceGate = new object();
        /// <summary>
        /// Null before the first creation and after any release; after construction it is set only
        /// by PublishCreatedService and cleared only by the two release methods.
        /// </summary>
        private IScanService _scanService;
        /// <summary>
        /// Holds the outcome of the current service's InitializeAsync, or true for a service passed
        /// to the internal constructor; every release resets it to false.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// When set, CreateScanServiceAsync calls this instead of OCRScanningHost.CreateAsync.
        /// </summary>
        private Func<Task<IScanService>> _scanServiceFactory;
        /// <summary>
        /// Incremented on each release, never reset. Example: a scan reads 3, Cancel makes it 4,
        /// and the scan's next check throws OperationCanceledException even though its token was
        /// never signalled.
        /// </summary>
        private int _serviceGeneration;

        /// <inheritdoc />
        public OcrEngineKind EngineKind => OcrEngineKind.Abbyy12;

        /// <summary>Reader adapter backed by the default ABBYY scan service.</summary>
        public JalnetroScanningComponentAdapter()
        {
        }

        /// <summary>
        /// Starts with a ready service marked initialized, so calls skip creation and
        /// initialization until the first release clears the slot.
        /// </summary>
        internal JalnetroScanningComponentAdapter(IScanService scanService)
        {
            _scanService = scanService ?? throw new ArgumentNullException(nameof(scanService));
            _initialized = true;
        }

        internal Func<Task<IScanService>> ScanServiceFactory
        {
            get => _scanServiceFactory;
            set => _scanServiceFactory = value;
        }

        /// <inheritdoc />
        public async Task<OcrInitResult> EnsureInitializedAsync(OcrEngineCredentials credentials, CancellationToken cancellationToken)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            // Read before the slow steps so a release during service creation or IPC startup is
            // seen by the check below.
            int serviceGeneration = ReadServiceGeneration();
            // Returns the published service or creates one; null means the generation moved while
            // creating, so the new instance was already disposed.
            IScanService service = await EnsureServiceCreatedAsync().ConfigureAwait(false);
            if (service == null)
            {
                throw new OperationCanceledException("OCR was cancelled.", cancellationToken);
            }

            // Catches a release between creation and here, before waiting for the child IPC
            // channel.
            ThrowIfScanWasCancelled(serviceGeneration, cancellationToken);
            await OCRScanningHost.WaitForChildIpcReadyAsync(cancellationToken).ConfigureAwait(false);

            // A blank license path is passed as an empty string; any other path is trimmed.
            string licenseFilePath = string.IsNullOrWhiteSpace(credentials.LicenseFilePath)
                ? string.Empty
                : credentials.LicenseFilePath.Trim();

            bool initialized = await service.InitializeAsync(
                    credentials.CustomerProjectId,
                    licenseFilePath,
                    Abbyy12ProductionLicense.GetLicensePasswordForInitialize(),
                    credentials.NativeRuntimeRoot,
                    cancellationToken)
                .ConfigureAwait(false);

            // The outcome is stored only if the slot still holds the same instance. If a release
            // cleared or replaced it during InitializeAsync, the flag would describe the wrong
            // service, so the call reports cancellation instead.
            bool stillCurrent;
            lock (_serviceGate)
            {
                stillCurrent = ReferenceEquals(_scanService, service);
                if (stillCurrent)
                {
                    _initialized = initialized;
                }
            }

            if (!stillCurrent)
            {
                throw new OperationCanceledException("OCR was cancelled.", cancellationToken);
            }

            // A false result from InitializeAsync becomes a failure result with diagnostic text,
            // not an exception.
            return initialized
                ? OcrInitResult.Ok()
                : OcrInitResult.Fail(BuildInitializationFailureMessage(credentials));
        }

        /// <inheritdoc />
        public async Task<OcrScanResult> ScanDocumentsAsync(
            OcrDocumentScanRequest request,
            CancellationToken cancellationToken,
            IProgress<OcrScanProgress> progress = null)
        {
            // Taken before validation so the finally block can tell whether a Cancel or another
            // release already happened during this call.
            int serviceGeneration = ReadServiceGeneration();
            // Stays null until a service is obtained; in that case the finally block releases
            // whatever service is current instead.
            IScanService ownedService = null;
            try
            {
                if (request == null)
                {
                    throw new ArgumentNullException(nameof(request));
                }

                // May initialize the engine from request.Credentials; a non-null failure is
                // returned as the scan result without calling the engine.
                var (scanService, serviceFailure) = await RequireServiceAsync(request, serviceGeneration, cancellationToken)
                    .ConfigureAwait(false);
                if (serviceFailure != null)
                {
                    return serviceFailure;
                }

                ownedService = scanService;
                ScanInput input = OcrComponentsMapping.ToScanInput(request);
                RecognitionOptions recognition = OcrComponentsMapping.ToRecognitionOptions(request);
                OutputOptions output = OcrComponentsMapping.ToOutputOptions(request);

                ScanResult composite = await ScanAndStopIfCancelledAsync(
                        ownedService,
                        serviceGeneration,
                        input,
                        recognition,
                        output,
                        cancellationToken,
                        progress)
                    .ConfigureAwait(false);

                return ToDocumentResult(request, composite);
            }
            finally
            {
                // Each document scan disposes its service when done, success or not, so the next
                // scan must create and initialize again and needs credentials. Skipped when the
                // generation moved, because that release already disposed it.
                ReleaseOwnedServiceUnlessReplaced(serviceGeneration, ownedService);
            }
        }

        /// <inheritdoc />
        public async Task<IReadOnlyList<string>> GetScannerNamesAsync(bool includeWiaDevices, CancellationToken cancellationToken)
        {
            // Unlocked pre-check; ReadInitializedService repeats it under the lock to catch a
            // release in between.
            if (!_initialized)
            {
                throw new InvalidOperationException("Call EnsureInitializedAsync before enumerating scanners.");
            }

            IScanService service = ReadInitializedService();
            if (service == null)
            {
                throw new InvalidOperationException("Scanning engine is not available.");
            }

            return await service.EnumerateScannersAsync(includeWiaDevices, cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<OcrScanResult> ScanFromScannerAsync(
            OcrDocumentScanRequest request,
            string scannerDeviceId,
            CancellationToken cancellationToken,
            IProgress<OcrScanProgress> progress = null)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            if (string.IsNullOrWhiteSpace(scannerDeviceId))
            {
                throw new ArgumentException("Scanner device id is required.", nameof(scannerDeviceId));
            }

            // Null and blank checks run before any service work; the id is trimmed before use.
            return await ScanFromScannerCoreAsync(request, scannerDeviceId.Trim(), cancellationToken, progress)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<OcrAcquireResult> AcquireImagesFromScannerAsync(
            string scannerDeviceId,
            OcrScannerSettings settings,
            CancellationToken cancellationToken,
            IProgress<OcrScanProgress> progress = null)
        {
            if (string.IsNullOrWhiteSpace(scannerDeviceId))
            {
                throw new ArgumentException("Scanner device id is required.", nameof(scannerDeviceId));
            }

            if (!_initialized)
            {
                throw new InvalidOperationException("Call EnsureInitializedAsync before acquiring from scanner.");
            }

            IScanService service = ReadInitializedService();
            if (service == null)
            {
                // Unlike GetScannerNamesAsync, a service released after the flag check gives a
                // failed result rather than an exception.
                return OcrAcquireResult.Failed("Scanning engine is not available.", null);
            }

            // Null settings mean a single-page acquire with otherwise default settings.
            settings = settings ?? new OcrScannerSettings { MultiplePages = false };
            ScannerSettingsOptions options = OcrComponentsMapping.ToScannerSettingsOptions(settings);
            ScanAcquireResult result = await service.AcquireImagesFromScannerAsync(
                    scannerDeviceId.Trim(),
                    options,
                    cancellationToken,
                    CreateComponentProgress(progress))
                .ConfigureAwait(false);

            return MapAcquireResult(result);
        }

        private async Task<OcrScanResult> ScanFromScannerCoreAsync(
            OcrDocumentScanRequest request,
            string scannerDeviceId,
            CancellationToken cancellationToken,
            IProgress<OcrScanProgress> progress)
        {
            // Uses the same generation guard as ScanDocumentsAsync but has no finally release, so
            // the service stays published for later calls after a scanner scan.
            int serviceGeneration = ReadServiceGeneration();
            var (scanService, serviceFailure) = await RequireServiceAsync(request, serviceGeneration, cancellationToken)
                .ConfigureAwait(false);
            if (serviceFailure != null)
            {
                return serviceFailure;
            }

            // Scanner settings come from application UI settings, not from the request; only
            // recognition and output options use the request.
            OcrScannerSettings scannerSettings = BuildOneShotScannerSettings();
            ScanInput input = ScanInput.FromScanner(
                scannerDeviceId,
                OcrComponentsMapping.ToScannerSettingsOptions(scannerSettings));
            RecognitionOptions recognition = OcrComponentsMapping.ToRecognitionOptions(request);
            OutputOptions output = OcrComponentsMapping.ToOutputOptions(request);

            ScanResult composite = await ScanAndStopIfCancelledAsync(
                    scanService,
                    serviceGeneration,
                    input,
                    recognition,
                    output,
                    cancellationToken,
                    progress)
                .ConfigureAwait(false);

            return ToDocumentResult(request, composite);
        }

        /// <inheritdoc />
        public async Task<int> GetDocumentPageCountAsync(string filePath, CancellationToken cancellationToken)
        {
            // Cancellation is checked first; every other unmet precondition returns 0 instead of
            // throwing.
            cancellationToken.ThrowIfCancellationRequested();

            if (string.IsNullOrWhiteSpace(filePath))
            {
                return 0;
            }

            // Unlocked pre-check; the locked read below is what decides.
            if (!_initialized || _scanService == null)
            {
                return 0;
            }

            IScanService service = ReadInitializedService();
            if (service == null)
            {
                return 0;
            }

            return await service.GetDocumentPageCountAsync(filePath, cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public void Cancel()
        {
            // Cancel and Dispose both release the current service, and an in-flight call sees the
            // new generation and throws OperationCanceledException. Neither marks the adapter
            // unusable; a later call creates a new service.
            ReleaseCurrentScanService();
        }

        /// <inheritdoc />
        public void Dispose()
        {
            ReleaseCurrentScanService();
        }

        /// <summary>
        /// Clears the slot and bumps the generation unconditionally, even when no service exists,
        /// then disposes the old instance outside the lock.
        /// </summary>
        private void ReleaseCurrentScanService()
        {
            IScanService serviceToDispose;
            lock (_serviceGate)
            {
                serviceToDispose = _scanService;
                _scanService = null;
                _initialized = false;
                _serviceGeneration++;
            }

            TryDispose(serviceToDispose);
        }

        /// <summary>
        /// Detaches a scan service if it is still the current one, then disposes it.
        /// </summary>
        private void ReleaseScanServiceIfCurrent(IScanService scanService)
        {
            if (scanService == null)
            {
                return;
            }

            // Compared by reference: if the slot was already swapped or cleared, neither slot nor
            // generation changes and the passed service is not disposed here.
            bool detached;
            lock (_serviceGate)
            {
                detached = ReferenceEquals(_scanService, scanService);
                if (detached)
                {
                    _scanService = null;
                    _initialized = false;
                    _serviceGeneration++;
                }
            }

            if (detached)
            {
                TryDispose(scanService);
            }
        }

        /// <summary>
        /// Dispose errors are only traced, so release paths never throw into Cancel, Dispose or a
        /// finally block.
        /// </summary>
        private static void TryDispose(IScanService service)
        {
            if (service == null)
            {
                return;
            }

            try
            {
                service.Dispose();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Scan service dispose failed: " + e.Message);
            }
        }

        private int ReadServiceGeneration()
        {
            lock (_serviceGate)
            {
                return _serviceGeneration;
            }
        }

        /// <summary>
        /// The service, read with the initialized flag under one lock, so a Cancel or release since
        /// the caller's check gives null instead of a fresh, never-initialized service.
        /// </summary>
        private IScanService ReadInitializedService()
        {
            lock (_serviceGate)
            {
                return _initialized ? _scanService : null;
            }
        }

        private bool IsServiceGeneration(int generation)
        {
            lock (_serviceGate)
            {
                return _serviceGeneration == generation;
            }
        }

        /// <summary>
        /// Reports a generation change as OperationCanceledException carrying the caller's token.
        /// </summary>
        private void ThrowIfScanWasCancelled(int generation, CancellationToken cancellationToken)
        {
            if (!IsServiceGeneration(generation))
            {
                throw new OperationCanceledException("OCR was cancelled.", cancellationToken);
            }
        }

        /// <summary>
        /// Returns either a service or a failure result, never both; throws
        /// OperationCanceledException if a release happened during either await.
        /// </summary>
        private async Task<(IScanService Service, OcrScanResult Failure)> RequireServiceAsync(
            OcrDocumentScanRequest request,
            int serviceGeneration,
            CancellationToken cancellationToken)
        {
            // Without prior initialization the request must bring credentials; if it has none, the
            // scan fails with a result rather than an exception.
            if (!_initialized)
            {
                if (request.Credentials == null)
                {
                    return (null, OcrScanResult.Failed("Engine not initialized."));
                }

                OcrInitResult initResult = await EnsureInitializedAsync(request.Credentials, cancellationToken)
                    .ConfigureAwait(false);
                ThrowIfScanWasCancelled(serviceGeneration, cancellationToken);
                if (!initResult.Success)
                {
                    return (null, OcrScanResult.Failed(initResult.FailureReason ?? "Engine not initialized."));
                }
            }

            // After initialization this normally returns the already-published instance. A null
            // that survives the generation check, such as a factory producing no service, becomes
            // a failure result.
            IScanService service = await EnsureServiceCreatedAsync().ConfigureAwait(false);
            ThrowIfScanWasCancelled(serviceGeneration, cancellationToken);
            if (service == null)
            {
                return (null, OcrScanResult.Failed("Engine not initialized."));
            }

            return (service, null);
        }

        /// <summary>
        /// While the generation is unchanged, exceptions from ScanAsync propagate as they are. Once
        /// it has moved, any exception is reported as cancellation. The exception filter runs
        /// before unwinding, and the check after the await also catches a release that let the scan
        /// finish normally.
        /// </summary>
        private async Task<ScanResult> ScanAndStopIfCancelledAsync(
            IScanService service,
            int serviceGeneration,
            ScanInput input,
            RecognitionOptions recognition,
            OutputOptions output,
            CancellationToken cancellationToken,
            IProgress<OcrScanProgress> progress)
        {
            ScanResult composite;
            try
            {
                composite = await service.ScanAsync(
                        input,
                        recognition,
                        output,
                        cancellationToken,
                        CreateComponentProgress(progress))
                    .ConfigureAwait(false);
            }
            catch (Exception) when (!IsServiceGeneration(serviceGeneration))
            {
                throw new OperationCanceledException("OCR was cancelled.", cancellationToken);
            }

            ThrowIfScanWasCancelled(serviceGeneration, cancellationToken);
            return composite;
        }

        /// <summary>
        /// A null or unsuccessful engine result becomes a failure using the engine message or "OCR
        /// failed."; success reports the request's export path, false and the plain text.
        /// </summary>
        private static OcrScanResult ToDocumentResult(OcrDocumentScanRequest request, ScanResult result)
        {
            if (result == null || !result.Success)
            {
                return OcrScanResult.Failed(result?.ErrorMessage ?? "OCR failed.");
            }

            return OcrScanResult.Succeeded(request.ExportFilePath, false, result.PlainText);
        }

        /// <summary>
        /// With a service, only that instance is released, and only if it is still current; with
        /// none, whatever is current is released.
        /// </summary>
        private void ReleaseOwnedServiceUnlessReplaced(int serviceGeneration, IScanService ownedService)
        {
            if (!IsServiceGeneration(serviceGeneration))
            {
                return;
            }

            if (ownedService != null)
            {
                ReleaseScanServiceIfCurrent(ownedService);
            }
            else
            {
                ReleaseCurrentScanService();
            }
        }

        /// <summary>
        /// The fast path returns the published service under the lock. Creation is awaited, so it
        /// runs outside the lock, and the generation captured here tells PublishCreatedService
        /// whether a release happened meanwhile. Two concurrent callers may both create; the later
        /// one's instance is disposed.
        /// </summary>
        private async Task<IScanService> EnsureServiceCreatedAsync()
        {
            int generation;
            lock (_serviceGate)
            {
                if (_scanService != null)
                {
                    return _scanService;
                }

                generation = _serviceGeneration;
            }

            IScanService created = await CreateScanServiceAsync().ConfigureAwait(false);
            return PublishCreatedService(created, generation);
        }

        private async Task<IScanService> CreateScanServiceAsync()
        {
            if (_scanServiceFactory != null)
            {
                return await _scanServiceFactory().ConfigureAwait(false);
            }

            return await OCRScanningHost.CreateAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// There are three outcomes. Same generation with an empty slot publishes and returns the
        /// new instance. Same generation with a slot filled by a concurrent creator returns that
        /// one and disposes the new one. A changed generation disposes the new one and returns
        /// null.
        /// </summary>
        private IScanService PublishCreatedService(IScanService created, int generation)
        {
            IScanService toDispose = null;
            IScanService result = null;

            lock (_serviceGate)
            {
                bool isCurrent = _serviceGeneration == generation;
                if (isCurrent && _scanService == null)
                {
                    _scanService = created;
                    result = created;
                }
                else
                {
                    toDispose = created;
                    if (isCurrent)
                    {
                        result = _scanService;
                    }
                }
            }

            // The reference check keeps a factory that hands back the already-published instance
            // from having it disposed.
            if (toDispose != null && !ReferenceEquals(toDispose, result))
            {
                TryDispose(toDispose);
            }

            return result;
        }

        /// <summary>
        /// Any exception while reading or mapping application settings falls back to single-page
        /// defaults.
        /// </summary>
        private static OcrScannerSettings BuildOneShotScannerSettings()
        {
            try
            {
                var uiSettings = ApplicationSettings.Instance?.Scanning;
                if (uiSettings != null)
                {
                    return OcrScannerSettingsMapper.ToScannerSettings(
                        uiSettings,
                        false,
                        false,
                        0);
                }
            }
            catch (Exception)
            {
                // Fall through to defaults when application settings are unavailable.
            }

            return new OcrScannerSettings { MultiplePages = false };
        }

        private static IProgress<ScanProgressReport> CreateComponentProgress(IProgress<OcrScanProgress> progress)
        {
            if (progress == null)
            {
                return null;
            }

            // Progress<T> invokes this callback through the SynchronizationContext present at its
            // construction, or on the thread pool if there is none.
            return new Progress<ScanProgressReport>(report =>
            {
                int percent = 0;
                // Percent is 0 when the total is unknown or zero. Example: page 1 of 3 gives 33.3,
                // reported as 33; page 1 of 8 gives 12.5, which Math.Round's default to-even
                // rounding makes 12.
                if (report.TotalPages.HasValue && report.TotalPages.Value > 0)
                {
                    percent = (int)Math.Round(100.0 * report.PageIndex / report.TotalPages.Value);
                }

                progress.Report(new OcrScanProgress
                {
                    PercentComplete = percent,
                    Message = report.Message,
                    AcquiredImagePath = report.AcquiredImagePath
                });
            });
        }

        /// <summary>
        /// A null result and a failure without a message each get fixed text; an error code is
        /// passed only from an engine failure.
        /// </summary>
        private static OcrAcquireResult MapAcquireResult(ScanAcquireResult result)
        {
            if (result == null)
            {
                return OcrAcquireResult.Failed("No result from scanner acquire.", null);
            }

            if (result.Success)
            {
                return OcrAcquireResult.Succeeded(result.ImagePaths);
            }

            return OcrAcquireResult.Failed(result.ErrorMessage ?? "Scanner acquire failed.", result.ErrorCode);
        }

        /// <summary>
        /// Null credentials or unset fields appear as "(not set)"; lines are joined with
        /// Environment.NewLine.
        /// </summary>
        private static string BuildInitializationFailureMessage(OcrEngineCredentials credentials)
        {
            string root = credentials?.NativeRuntimeRoot ?? "(not set)";
            return "ABBYY 12 engine failed to initialize." + Environment.NewLine +
                   "Runtime: " + root + Environment.NewLine +
                   "Project id: " + (credentials?.CustomerProjectId ?? "(not set)") + Environment.NewLine +
                   "Check ProgramData\\Jalnetro\\ABBYY12, under Bin64, and ServerProcess debug output.";
        }
    }
}
