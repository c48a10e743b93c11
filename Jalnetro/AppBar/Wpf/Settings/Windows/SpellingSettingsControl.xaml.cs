namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// The spelling section: general, vocabulary and custom word settings.
    /// </summary>
    public partial class SpellingSettingsControl : SettingsSectionControl
    {
        public SpellingSettingsControl()
        {
            InitializeComponent();
        }
    }
}
