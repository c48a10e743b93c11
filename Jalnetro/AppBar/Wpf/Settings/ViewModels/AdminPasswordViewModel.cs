using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Jalnetro.AppBar.Wpf.Settings.Windows;
using Jalnetro.ReadAndWrite.UI;
using Jalnetro.ReadAndWrite.UI.Settings.Windows.AdminSettings;

namespace Jalnetro.AppBar.Wpf.Settings.ViewModels
{
    /// <summary>
    /// A user of a shared-ID setup; the password is kept encrypted with the settings key.
    /// </summary>
    public class SharedUserItem
    {
        public string Name { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// The shared users are kept in this file in the admin folder.
        /// </summary>
        internal static string FilePath => Path.Combine(ApplicationSettings.Instance.CurrentPath.AdminPath ?? string.Empty, "SharedUsers.xml");

        internal static List<SharedUserItem> Load()
        {
            if (!File.Exists(FilePath))
            {
                return new List<SharedUserItem>();
            }
            using (var reader = new StreamReader(FilePath))
            {
                return (List<SharedUserItem>)new XmlSerializer(typeof(List<SharedUserItem>)).Deserialize(reader);
            }
        }

        internal static void Save(List<SharedUserItem> users)
        {
            using (var writer = new StreamWriter(FilePath))
            {
                new XmlSerializer(typeof(List<SharedUserItem>)).Serialize(writer, users);
            }
        }
    }

    /// <summary>
    /// The name and password of a shared-ID user being created.
    /// </summary>
    public class CreateSharedUserViewModel : ObservableObject
    {
        private string name = string.Empty;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChangedEvent("Name");
            }
        }

        public string Password { get; set; } = string.Empty;
    }

    /// <summary>
    /// Backs the administrator password window: creating the password, or checking it against
    /// the stored one (the group password in UserPassword, or the shared-ID Administrator).
    /// </summary>
    public class AdminPasswordViewModel : ObservableObject
    {
        public const string AdministratorName = "Administrator";

        private string message = string.Empty;

        public bool CreateAdminAcccount { get; set; }

        public bool ShowPasswordOnly { get; set; }

        /// <summary>
        /// The password entered; cleared when the window is cancelled.
        /// </summary>
        public string Password { get; set; } = string.Empty;

        /// <summary>
        /// The group's stored (encrypted) admin password, when checking it.
        /// </summary>
        public string UserPassword { get; set; }

        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                RaisePropertyChangedEvent("Message");
            }
        }

        public bool DoesAdminPasswordExist()
        {
            return !string.IsNullOrEmpty(NetworkApplicationSettings.Instance.UserSet.AdminSettingsWindow);
        }

        public bool DoesAdminAccountExist()
        {
            return SharedUserItem.Load().Any(u => u.Name == AdministratorName);
        }

        /// <summary>
        /// Shows the password window for the given model; true when a password was accepted.
        /// </summary>
        public bool LoadAdminPasswordWindow(AdminPasswordViewModel viewModel)
        {
            var window = new AdminPasswordWindow { DataContext = viewModel };
            window.ShowDialog();
            return !string.IsNullOrEmpty(viewModel.Password);
        }

        public bool VerifyPassword()
        {
            if (IsPasswordCorrect())
            {
                return true;
            }
            Message = "Incorrect password.";
            return false;
        }

        protected virtual bool IsPasswordCorrect()
        {
            var storedPassword = UserPassword ?? SharedUserItem.Load().FirstOrDefault(u => u.Name == AdministratorName)?.Password;
            return !string.IsNullOrEmpty(storedPassword) && Encryption.Decrypt(storedPassword, SettingsControl.EncryptionKey) == Password;
        }
    }

    /// <summary>
    /// The settings window password: created once, then checked against the saved (decrypted)
    /// password.
    /// </summary>
    public class PasswordViewModel : AdminPasswordViewModel
    {
        public bool CreatePassword
        {
            get { return CreateAdminAcccount; }
            set { CreateAdminAcccount = value; }
        }

        public string SavedPassword { get; set; }

        protected override bool IsPasswordCorrect()
        {
            return Password == SavedPassword;
        }
    }
}
