using System.Reflection;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// The About section: the application's title and version.
    /// </summary>
    public partial class AboutSettingsControl : SettingsSectionControl
    {
        public AboutSettingsControl()
        {
            InitializeComponent();
            VersionText.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
        }
    }
}
