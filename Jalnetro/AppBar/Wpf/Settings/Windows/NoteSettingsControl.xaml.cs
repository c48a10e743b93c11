namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// The voice note section.
    /// </summary>
    public partial class NoteSettingsControl : SettingsSectionControl
    {
        public NoteSettingsControl()
        {
            InitializeComponent();
        }
    }
}
