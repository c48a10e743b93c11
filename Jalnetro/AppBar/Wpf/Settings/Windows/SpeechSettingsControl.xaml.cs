namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// The speech section: voice, automatic reading, highlighting, pronunciations and Dragon.
    /// </summary>
    public partial class SpeechSettingsControl : SettingsSectionControl
    {
        public SpeechSettingsControl()
        {
            InitializeComponent();
        }
    }
}
