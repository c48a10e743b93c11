namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// The automatic reading settings: reading the web, speaking while typing and screen reading.
    /// </summary>
    public partial class AutoReadSettingsControl : SettingsSectionControl
    {
        public AutoReadSettingsControl()
        {
            InitializeComponent();
        }
    }
}
