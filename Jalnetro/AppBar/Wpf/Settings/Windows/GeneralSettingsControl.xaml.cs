using System.Windows.Controls;
using Jalnetro.AppBar.Wpf.Settings.ViewModels;
using Jalnetro.ReadAndWrite.UI.Settings.CultureExtension;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// The general section: toolbar, language, toolbar buttons, hotkeys and advanced settings.
    /// </summary>
    public partial class GeneralSettingsControl : SettingsSectionControl
    {
        public GeneralSettingsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The language list is rebuilt on a culture change, so the choice is handed to the view
        /// model as a new culture rather than through a two-way binding.
        /// </summary>
        private void LanguageSettingControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (LanguageSettings.DataContext is LanguageSettingsViewModel viewModel && LanguageSettingControl.SelectedItem is CultureInfoExtended language)
            {
                viewModel.CurrentLanguage = language;
            }
        }
    }
}
