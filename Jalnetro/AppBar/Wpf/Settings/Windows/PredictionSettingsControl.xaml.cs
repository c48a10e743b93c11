/*
 * Code-behind for a settings section that only loads its XAML. Its CreateSearchTerms override adds
 * no entries to SearchTerms.
 */
namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// Interaction logic for PredictionSettingsControl.xaml
    /// </summary>
    public partial class PredictionSettingsControl : SettingsSectionControl
    {
        public PredictionSettingsControl()
        {
            InitializeComponent();
        }

        public override void CreateSearchTerms()
        {
        }
    }
}
