namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// The voice settings: voice, speed, pitch and pause, and a test of the voice.
    /// </summary>
    public partial class VoiceSettingsControl : SettingsSectionControl
    {
        public VoiceSettingsControl()
        {
            InitializeComponent();
        }
    }
}
