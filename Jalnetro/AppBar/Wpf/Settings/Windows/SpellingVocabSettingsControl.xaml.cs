namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// The spelling vocabulary settings: the professional dictionary.
    /// </summary>
    public partial class SpellingVocabSettingsControl : SettingsSectionControl
    {
        public SpellingVocabSettingsControl()
        {
            InitializeComponent();
        }
    }
}
