using System.Windows;
using Jalnetro.AppBar.Wpf.Settings.ViewModels;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// The admin section, shown only in admin mode: exam mode and the exam users.
    /// </summary>
    public partial class AdminSettingsControl : SettingsSectionControl
    {
        public AdminSettingsControl()
        {
            InitializeComponent();
        }

        private AdminSettingsViewModel ViewModel => (AdminSettingsViewModel)DataContext;

        private void ExportUsersButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.ExportUsers();
        }

        private void LicenceUsersButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.LicenceUsers();
        }

        private async void UpdateSelectedUsersButton_Click(object sender, RoutedEventArgs e)
        {
            await ViewModel.UpdateSelectedUsers();
        }
    }
}
