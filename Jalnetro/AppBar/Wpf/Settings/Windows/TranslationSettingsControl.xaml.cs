/*
 * Code-behind for a translation settings section that only loads its XAML. Its CreateSearchTerms
 * override adds no search entries.
 */
namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// Interaction logic for TranslationSettingsControl.xaml
    /// </summary>
    public partial class TranslationSettingsControl : SettingsSectionControl
    {
        public TranslationSettingsControl()
        {
            InitializeComponent();
        }

        public override void CreateSearchTerms()
        {
        }
    }
}
