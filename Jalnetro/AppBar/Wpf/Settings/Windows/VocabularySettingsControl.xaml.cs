namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// The vocabulary list section.
    /// </summary>
    public partial class VocabularySettingsControl : SettingsSectionControl
    {
        public VocabularySettingsControl()
        {
            InitializeComponent();
        }
    }
}
