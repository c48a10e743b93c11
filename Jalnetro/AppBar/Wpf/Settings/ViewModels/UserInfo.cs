/*
 * Describes one user row in the exam-mode user list: name, profile path, type, licence state, exam
 * configuration text, selection flag, and start and end dates. Each setter raises its own property
 * name only when the value differs. Selecting or deselecting a user also calls back into the
 * owning IExamUsers so it can recount selected exam users, so every row must be built with that
 * owner.
 */
using Prism.Commands;
using Prism.Mvvm;
using System.Security.Principal;
using System.Xml.Serialization;
using Jalnetro.AppBar.Wpf.Settings;
using Jalnetro.ReadAndWrite.UI;

namespace Jalnetro.AppBar.Wpf.Settings.ViewModels
{
    public class UserInfo : ObservableObject
    {
        private const string UserNamePropertyName = "UserName";
        private const string UserPathPropertyName = "UserPath";
        private const string UserTypePropertyName = "UserType";
        private const string LicenceStatePropertyName = "LicenceState";
        private const string UserSelectedPropertyName = "UserSelected";
        private const string SelectedUserCountPropertyName = "SelectedUserCount";
        private const string ExamModeConfiguredPropertyName = "ExamModeConfigured";
        private const string StartDatePropertyName = "StartDate";
        private const string EndDatePropertyName = "EndDate";
        private bool _userSelected;
        /// <summary>
        /// The owner passed in at construction. UserSelected calls it on every change, so it must
        /// not be null.
        /// </summary>
        private IExamUsers _adminSettingsViewModel;

        public UserInfo(IExamUsers adminSettingsViewModel)
        {
            _adminSettingsViewModel = adminSettingsViewModel;
        }

        private string _userName = string.Empty;
        public string UserName
        {
            get { return _userName; }
            set
            {
                if (_userName != value)
                {
                    _userName = value;
                    RaisePropertyChangedEvent(UserNamePropertyName);
                }
            }
        }

        /// <summary>
        /// Licence state of the user; new rows start as Unlicenced.
        /// </summary>
        public enum Licence_State
        {
            Licenced,
            Unlicenced,
            Freemium
        }

        private Licence_State _licenceState = Licence_State.Unlicenced;
        public Licence_State LicenceState
        {
            get { return _licenceState; }
            set
            {
                if (_licenceState != value)
                {
                    _licenceState = value;
                    RaisePropertyChangedEvent(LicenceStatePropertyName);
                }
            }
        }

        private string _userPath = string.Empty;
        public string UserPath
        {
            get { return _userPath; }
            set
            {
                if (_userPath != value)
                {
                    _userPath = value;
                    RaisePropertyChangedEvent(UserPathPropertyName);
                }
            }
        }

        private string _userType = string.Empty;
        public string UserType
        {
            get { return _userType; }
            set
            {
                if (_userType != value)
                {
                    _userType = value;
                    RaisePropertyChangedEvent(UserTypePropertyName);
                }
            }
        }
        public bool UserSelected
        {
            get { return _userSelected; }
            set
            {
                if (_userSelected != value)
                {
                    _userSelected = value;
                    RaisePropertyChangedEvent(UserSelectedPropertyName);
                    // Called after the event is raised, so the owner recounts with this row's new
                    // value already stored.
                    _adminSettingsViewModel.UpdateSelectedExamUserCount();
                }
            }
        }
        private string _usersHeader = string.Empty;

        private string _examModeConfigured = string.Empty;
        public string ExamModeConfigured
        {
            get { return _examModeConfigured; }
            set
            {
                if (_examModeConfigured != value)
                {
                    _examModeConfigured = value;
                    RaisePropertyChangedEvent(ExamModeConfiguredPropertyName);
                }
            }
        }

        /// <summary>
        /// Dates are kept as text exactly as assigned; no parsing or validation happens here.
        /// </summary>
        private string _startDate = string.Empty;
        public string StartDate
        {
            get { return _startDate; }
            set
            {
                if (_startDate != value)
                {
                    _startDate = value;
                    RaisePropertyChangedEvent(StartDatePropertyName);
                }
            }
        }

        private string _endDate = string.Empty;
        public string EndDate
        {
            get { return _endDate; }
            set
            {
                if (_endDate != value)
                {
                    _endDate = value;
                    RaisePropertyChangedEvent(EndDatePropertyName);
                }
            }
        }
    }
}
