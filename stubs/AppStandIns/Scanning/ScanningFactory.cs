// Stand-in for the scanning presentation library: the factory of the toolbar's scan windows and
// their view models. The legacy scan engine is not here, so its window only says so; the new-OCR
// window hands on to OCRScanning.JalnetroScanningComponentAdapter: it lists the scanners, scans
// from the chosen one and shows the text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Controls;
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
            return new Abbyy12ScanningViewModel(new JalnetroScanningComponentAdapter(), settings, listener);
        }
    }

    public class ScanningViewModel
    {
        public StandInWindow Window { get; } = new StandInWindow("Scan") { Content = "The legacy scanning engine is not installed." };
    }

    public class Abbyy12ScanningViewModel
    {
        private readonly JalnetroScanningComponentAdapter _provider;
        private readonly ListBox _scanners = new ListBox();
        private readonly TextBox _text = new TextBox { IsReadOnly = true, TextWrapping = System.Windows.TextWrapping.Wrap };

        public Abbyy12ScanningViewModel(JalnetroScanningComponentAdapter provider, ApplicationSettings settings, IScanningListener listener)
        {
            _provider = provider;
            ScanByDeviceViewModel = new ScanByDeviceViewModel(provider, settings, listener, names => _scanners.ItemsSource = names, status => _text.Text = status);
            var scan = new Button { Content = "Scan" };
            scan.Click += (sender, e) => ScanByDeviceViewModel.Scan(_scanners.SelectedItem as string);
            var panel = new StackPanel();
            panel.Children.Add(_scanners);
            panel.Children.Add(scan);
            panel.Children.Add(_text);
            Window.Content = panel;
        }

        public StandInWindow Window { get; } = new StandInWindow("Scan");

        public ScanByDeviceViewModel ScanByDeviceViewModel { get; }

        public void DisposeEngineResources()
        {
            _provider.Dispose();
        }
    }

    /// <summary>
    /// Lists the scanners once the OCR engine has initialised, or shows why it could not, and scans
    /// from the chosen one.
    /// </summary>
    public class ScanByDeviceViewModel
    {
        private readonly IOcrScanningProvider _provider;
        private readonly ApplicationSettings _settings;
        private readonly IScanningListener _listener;
        private readonly Action<IReadOnlyList<string>> _showScanners;
        private readonly Action<string> _showStatus;

        public ScanByDeviceViewModel(IOcrScanningProvider provider, ApplicationSettings settings, IScanningListener listener, Action<IReadOnlyList<string>> showScanners, Action<string> showStatus)
        {
            _provider = provider;
            _settings = settings;
            _listener = listener;
            _showScanners = showScanners;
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

                _showScanners(await _provider.GetScannerNamesAsync(true, CancellationToken.None));
            }
            catch (Exception e)
            {
                _showStatus(e.Message);
            }
        }

        /// <summary>
        /// Scans from the scanner with the languages of the admin folder into the file the scanning
        /// settings name, and shows the text or why it failed.
        /// </summary>
        public async void Scan(string scannerDeviceId)
        {
            _listener.ScanStarted();
            try
            {
                var request = new OcrDocumentScanRequest
                {
                    Languages = ScanningLanguageResolver.GetLanguages(_settings.CurrentPath.AdminPath),
                    ExportFilePath = Path.Combine(_settings.Scanning.DefaultFilePath, _settings.Scanning.DefaultFileName + ".pdf"),
                    Credentials = new OcrEngineCredentials()
                };
                OcrScanResult result = await _provider.ScanFromScannerAsync(request, scannerDeviceId, CancellationToken.None);
                _showStatus(result.Success ? result.PlainText : result.ErrorMessage);
            }
            catch (Exception e)
            {
                _showStatus(e.Message);
            }
            finally
            {
                _listener.ScanCompleted();
            }
        }
    }
}
