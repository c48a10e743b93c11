namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// Interaction logic for ScreenMaskSettingsControl.xaml
    /// </summary>
    public partial class ScreenMaskSettingsControl : SettingsSectionControl
    {
        /// <summary>
        /// Settings control for the Screen mask settings
        /// </summary>
        public ScreenMaskSettingsControl()
        {
            // Hosts the mask radio buttons and all five mask sub-panels.
            InitializeComponent();
        }

        /// <summary>
        /// Search terms are not created for content in tabs 
        /// </summary>
        public override void CreateSearchTerms()
        {
        }
    }
}
