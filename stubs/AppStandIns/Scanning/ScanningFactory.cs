// Stand-in for the scanning presentation library: the factory of the toolbar's scan windows and
// their view models. The legacy scan engine is not here, so its window only says so; the new-OCR
// window hands on to OCRScanning.JalnetroScanningComponentAdapter.
using System;
using System.Collections.Generic;
using System.Threading;
using OCRScanning;
using Scanning.Ocr.Abstractions;
using Stubs;

namespace ScanningPresentation
{
    public static class ScanningFactory
    {
        public static ScanningViewModel CreateScanningViewModelInstance(
            ApplicationSettings settings,
            IScanningListener listener,
            object owner)
        {
            return new ScanningViewModel();
        }

        public static Abbyy12ScanningViewModel CreateAbbyy12ScanningViewModelInstance(
            ApplicationSettings settings,
            IScanningListener listener,
            object owner)
        {
            return new Abbyy12ScanningViewModel(new JalnetroScanningComponentAdapter());
        }
    }

    public class ScanningViewModel
    {
        public StandInWindow Window { get; } = new StandInWindow("Scan") { Content = "The legacy scanning engine is not installed." };
    }

    public class Abbyy12ScanningViewModel
    {
        private readonly JalnetroScanningComponentAdapter _provider;

        public Abbyy12ScanningViewModel(JalnetroScanningComponentAdapter provider)
        {
            _provider = provider;
            ScanByDeviceViewModel = new ScanByDeviceViewModel(provider, status => Window.Content = status);
        }

        public StandInWindow Window { get; } = new StandInWindow("Scan");

        public ScanByDeviceViewModel ScanByDeviceViewModel { get; }

        public void DisposeEngineResources()
        {
            _provider.Dispose();
        }
    }

    /// <summary>Lists the scanners once the OCR engine has initialised, or shows why it could not.</summary>
    public class ScanByDeviceViewModel
    {
        private readonly IOcrScanningProvider _provider;
        private readonly Action<string> _showStatus;

        public ScanByDeviceViewModel(IOcrScanningProvider provider, Action<string> showStatus)
        {
            _provider = provider;
            _showStatus = showStatus;
        }

        public async void BeginDeviceEnumeration()
        {
            try
            {
                OcrInitResult init = await _provider.EnsureInitializedAsync(new OcrEngineCredentials(), CancellationToken.None);
                if (!init.Success)
                {
                    _showStatus(init.FailureReason);
                    return;
                }

                IReadOnlyList<string> scannerNames = await _provider.GetScannerNamesAsync(true, CancellationToken.None);
                _showStatus(string.Join(Environment.NewLine, scannerNames));
            }
            catch (Exception e)
            {
                _showStatus(e.Message);
            }
        }
    }
}
