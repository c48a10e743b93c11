using Jalnetro.ReadAndWrite.UI;

namespace Jalnetro.AppBar.Wpf.Settings.ViewModels
{
    /// <summary>
    /// Where scans are saved and the name they are saved under.
    /// </summary>
    public class ScanOutputSettingsViewModel : ObservableObject
    {
        private readonly ScanningSettings scanningSettings;

        public ScanOutputSettingsViewModel(ScanningSettings scanningSettings)
        {
            this.scanningSettings = scanningSettings;
        }

        /// <summary>
        /// The scanning settings, whose output switches the page binds directly.
        /// </summary>
        public ScanningSettings Scanning => scanningSettings;

        public string DefaultFilePath
        {
            get { return scanningSettings.DefaultFilePath; }
            set
            {
                if (scanningSettings.DefaultFilePath != value)
                {
                    scanningSettings.DefaultFilePath = value;
                    RaisePropertyChangedEvent("DefaultFilePath");
                }
            }
        }

        public string DefaultFileName
        {
            get { return scanningSettings.DefaultFileName; }
            set
            {
                if (scanningSettings.DefaultFileName != value)
                {
                    scanningSettings.DefaultFileName = value;
                    RaisePropertyChangedEvent("DefaultFileName");
                }
            }
        }
    }
}
