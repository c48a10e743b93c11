namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// The scanning section: image acquisition, page count and scan output.
    /// </summary>
    public partial class ScanningSettingsControl : SettingsSectionControl
    {
        public ScanningSettingsControl()
        {
            InitializeComponent();
        }
    }
}
