/*
 * Code-behind for a password dialog whose DataContext must be an AdminPasswordViewModel. In create
 * mode both password boxes must match and the password must be non-empty before the window closes.
 * Otherwise VerifyPassword on the view model decides. Any close not marked by ValidClose, such as
 * Cancel or the title bar, clears the view model's Password, so a caller reading it afterwards
 * sees an empty string.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Jalnetro.AppBar.Wpf.Settings.ViewModels;

namespace Jalnetro.ReadAndWrite.UI.Settings.Windows.AdminSettings
{
    /// <summary>
    /// Interaction logic for AdminPasswordWindow.xaml
    /// </summary>
    public partial class AdminPasswordWindow : Window
    {
        private bool ValidClose = false;

        public AdminPasswordWindow()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // DataContext is cast directly, so a window without an AdminPasswordViewModel throws
            // here and in Window_Closing.
            AdminPasswordViewModel viewmodel = (AdminPasswordViewModel)this.DataContext;
            viewmodel.Password = String.Empty;
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!this.ValidClose)
            {
                AdminPasswordViewModel viewmodel = (AdminPasswordViewModel)this.DataContext;
                viewmodel.Password = String.Empty;
            }
        }

        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            AdminPasswordViewModel viewmodel = (AdminPasswordViewModel)this.DataContext;
            // Copied in code because PasswordBox.Password is not a dependency property and cannot
            // be bound.
            viewmodel.Password = this.pwdLogin.Password;

            // A mismatch keeps the window open with a message; Password already holds the first
            // box's value, but Window_Closing clears it if the user then leaves.
            if (viewmodel.CreateAdminAcccount && this.confirmPwdLogin.Password != this.pwdLogin.Password)
            {
                pwdLogin.Focus();
                viewmodel.Message = "Passwords don't match.";
            }
            else
            {
                // Set before Close so Window_Closing keeps the password. It is reset if
                // verification fails or the password is empty and the window stays open.
                ValidClose = true;

                if (!viewmodel.CreateAdminAcccount)
                {
                    if (viewmodel.VerifyPassword())
                        this.Close();
                    else
                        ValidClose = false;
                }
                else
                {
                    if (String.IsNullOrEmpty(viewmodel.Password))
                    {
                        pwdLogin.Focus();
                        viewmodel.Message = "Please enter a password.";
                        ValidClose = false;
                    }
                    else
                        this.Close();
                }
            }
        }
    }
}
