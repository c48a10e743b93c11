using Jalnetro.AppBar.Wpf.Settings.Windows;

namespace Homophones.UI.Settings.Windows
{
    /// <summary>
    /// The homophones page of the settings window; its DataContext is the homophone settings
    /// view model.
    /// </summary>
    public partial class HomophoneSettingsControl : SettingsSectionControl
    {
        public HomophoneSettingsControl()
        {
            InitializeComponent();
        }
    }
}
