/*
 * Backs the admin settings section. Exam mode switching goes through an ExamModeConfiguration
 * built over this instance, which calls back into CreateExportExamSettingsFile and
 * DeleteExamSettingsFile; the JSON file these write holds the mode flag, invariant yyyy-MM-dd
 * dates and the names of features switched on. The group side lists the user folders beside the
 * current one, lets the admin select users by hand, by search or from an imported list, and copies
 * one exported file into each selected folder at the end of a wizard whose page number drives the
 * Stage and button properties. Shared-ID users are reloaded from storage on every add or remove
 * and mirrored into SharedIDUsers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using Newtonsoft.Json.Linq;
using Prism.Commands;
using Jalnetro.AppBar.Wpf.Settings.BL;
using Jalnetro.AppBar.Wpf.Settings.Windows;
using Jalnetro.ReadAndWrite.Helpers;
using Jalnetro.ReadAndWrite.Licensing;
using Jalnetro.ReadAndWrite.UI;

namespace Jalnetro.AppBar.Wpf.Settings.ViewModels
{
	/// <summary>
	/// The admin settings section: exam mode (on, off, its dates and features), the exam users of
	/// a group, and the users of a shared-ID setup.
	/// </summary>
	public class AdminSettingsViewModel : ObservableObject, IAdminSettingsViewModel, IExamUsers
	{
		/// <summary>
		/// Invariant so the dates written to the file do not depend on the machine's culture.
		/// </summary>
		private const string DateFormat = "yyyy-MM-dd";

		private readonly RW8.Core.FeatureNotifier.IFeatureChangeNotifier featureChangeNotifier;
		private readonly ExamModeConfiguration examModeConfiguration;
		/// <summary>
		/// Cached effective mode behind ExamModeOn, seeded from the AppBar setting; ExamMode reads
		/// that setting live instead.
		/// </summary>
		private bool examModeOn;
		private bool examModeToggleIsEnabled = true;
		private DateTime? examModeStartDate;
		private DateTime? examModeEndDate;
		private string dateRange = string.Empty;
		private bool dateRangeSet;
		private bool isProgressBarVisible;
		private int selectedUserCount;
		private int selectedFeatureCount;
		private int userCount;
		private int stage;
		private string searchUserChanged = string.Empty;
		private ICollectionView usersView;
		private ICollectionView featuresView;

		/// <summary>
		/// mode is matched exactly against "Single", "Group" and "SharedID"; any other string
		/// leaves all three flags false.
		/// </summary>
		public AdminSettingsViewModel(string mode, RW8.Core.FeatureNotifier.IFeatureChangeNotifier featureChangeNotifier)
		{
			SingleMode = mode == "Single";
			GroupMode = mode == "Group";
			SharedIDMode = mode == "SharedID";
			this.featureChangeNotifier = featureChangeNotifier;
			// Receives this instance as its IAdminSettingsViewModel, so its switch-on and
			// switch-off paths call back into the file methods below.
			examModeConfiguration = new ExamModeConfiguration(this, ApplicationSettings.Instance.CurrentPath, ApplicationSettings.Instance.AppBar, Activation.GetInstance());
			examModeOn = ApplicationSettings.Instance.AppBar.ExamMode;
			ExportExamSettingsFileDirectoryPath = ApplicationSettings.Instance.CurrentPath.UserPath;
			// The dates exam mode saved in the user's exam settings file, shown again after a restart
			var examConfiguration = examModeConfiguration.GetUserExamConfiguration(ExportExamSettingsFileDirectoryPath);
			// Assigning through the properties also rebuilds DateRange and DateRangeSet.
			ExamModeStartDate = DateTimeEx.ParseAsUniversalDateFormat(examConfiguration.StartDate);
			ExamModeEndDate = DateTimeEx.ParseAsUniversalDateFormat(examConfiguration.EndDate);
			LoggedInUser = Environment.UserName;

			Users = new ObservableCollection<UserInfo>();
			Features = new ObservableCollection<FeatureInfo>();
			// Each toolbar button becomes one feature, with the button's status as its initial on
			// or off state.
			foreach (thButton button in ApplicationSettings.Instance.AppBar.thButtons)
			{
				var feature = new FeatureInfo { FeatureName = button.sName, FeatureUIName = button.sUIName, FeatureIconName = button.sIconName, FeatureStatus = button.sStatus };
				// Any property change on any feature recounts every feature that is switched on.
				feature.PropertyChanged += (sender, e) => SelectedFeatureCount = Features.Count(f => f.FeatureStatus);
				Features.Add(feature);
			}
			// Written to the field directly, so no change event fires during construction.
			selectedFeatureCount = Features.Count(f => f.FeatureStatus);
			// A failed load gives an empty list rather than an exception.
			SharedIDUsers = new ObservableCollection<string>(LoadSharedUsers().Select(u => u.Name));

			StartWizardCommand = new DelegateCommand<object>(p => Stage = 1);
			// Next stops at page 5 and Back at page 1, so Back on page 1 stays on 1, and Back
			// while the wizard is closed opens it at page 1.
			NextWizardCommand = new DelegateCommand<object>(p => Stage = Math.Min(stage + 1, 5));
			BackWizardCommand = new DelegateCommand<object>(p => Stage = Math.Max(stage - 1, 1));
			ExitWizardCommand = new DelegateCommand<object>(p => Stage = 0);
			// The wizard closes only after the copying finishes, and closes whether or not it
			// succeeded.
			FinishWizardCommand = new DelegateCommand<object>(async p =>
			{
				await UpdateSelectedUsers();
				Stage = 0;
			});
			// With both dates null, DateRange becomes empty and DateRangeSet false, which hides
			// the clear button.
			ClearScheduleCommand = new DelegateCommand<object>(p =>
			{
				ExamModeStartDate = null;
				ExamModeEndDate = null;
				UpdateDateRangeText();
			});
			ImportExamUsersCommand = new DelegateCommand<object>(p => ImportUsers());
		}

		/// <summary>
		/// Raises the change event only when the value differs by the type's default equality.
		/// </summary>
		private void Set<T>(ref T field, T value, string propertyName)
		{
			if (!EqualityComparer<T>.Default.Equals(field, value))
			{
				field = value;
				RaisePropertyChangedEvent(propertyName);
			}
		}

		#region Exam mode

		/// <summary>
		/// ToggleExamMode updates the exam menu items only when this has been set.
		/// </summary>
		public ISettingSectionToggle SettingSectionToggle { get; set; }

		/// <summary>
		/// The exam settings file goes to the shared program data folder instead of the user's
		/// folder.
		/// </summary>
		public bool AdvancedExamModeSetup { get; set; }

		public bool AdvancedExamSettings { get; set; }

		public bool BasicExamSettings { get; set; } = true;

		public bool ExportExamSettings { get; set; }

		public bool ExportSettingsOn { get; set; }

		public bool ExportSettingsOff { get; set; } = true;

		public bool NetworkUserSettings { get; set; }

		public bool ExamModeDate { get; set; }

		/// <summary>
		/// Fallback folder for CreateExportExamSettingsFile and the source that group copies read
		/// from; a basic switch-on resets it to the user folder.
		/// </summary>
		public string ExportExamSettingsFileDirectoryPath { get; set; }

		/// <summary>
		/// Reads and writes the AppBar setting directly and raises no change event.
		/// </summary>
		public bool ExamMode
		{
			get { return ApplicationSettings.Instance.AppBar.ExamMode; }
			set { ApplicationSettings.Instance.AppBar.ExamMode = value; }
		}

		/// <summary>
		/// The exam mode switch: switching writes or deletes the exam settings file, and shows the
		/// mode actually in effect afterwards.
		/// </summary>
		public bool ExamModeOn
		{
			get { return examModeOn; }
			set
			{
				// The comparison is against the cached value. ToggleExamMode may return the old
				// value, so after a failed switch-on from false the stored value stays false, but
				// the events still fire so a bound switch shows it.
				if (examModeOn != value)
				{
					examModeOn = examModeConfiguration.ToggleExamMode(value);
					RaisePropertyChangedEvent("ExamModeOn");
					// Recomputed from the AppBar setting that ToggleExamMode has just written.
					RaisePropertyChangedEvent("ExamModeAdminMessageIsHidden");
				}
			}
		}

		/// <summary>
		/// Disabled after an advanced switch-on writes its file, and enabled again after a
		/// successful delete.
		/// </summary>
		public bool ExamModeToggleIsEnabled
		{
			get { return examModeToggleIsEnabled; }
			set { Set(ref examModeToggleIsEnabled, value, "ExamModeToggleIsEnabled"); }
		}

		public bool ExamModeAdminMessageIsHidden => !ApplicationSettings.Instance.AppBar.ExamMode;

		/// <summary>
		/// Each set also rebuilds the range text, even when the value is unchanged.
		/// </summary>
		public DateTime? ExamModeStartDate
		{
			get { return examModeStartDate; }
			set
			{
				Set(ref examModeStartDate, value, "ExamModeStartDate");
				UpdateDateRangeText();
			}
		}

		public DateTime? ExamModeEndDate
		{
			get { return examModeEndDate; }
			set
			{
				Set(ref examModeEndDate, value, "ExamModeEndDate");
				UpdateDateRangeText();
			}
		}

		public string DateRange
		{
			get { return dateRange; }
			set { Set(ref dateRange, value, "DateRange"); }
		}

		public bool DateRangeSet
		{
			get { return dateRangeSet; }
			set { Set(ref dateRangeSet, value, "DateRangeSet"); }
		}

		/// <summary>
		/// True when the exam's start date has come, so switching on starts the exam at once.
		/// </summary>
		public bool ShowExamStartingNowMessage
		{
			// No start date counts as starting now; only the date part is compared, so a start of
			// today counts. The empty setter exists only because the interface declares a setter.
			get { return !ExamModeStartDate.HasValue || ExamModeStartDate.Value.Date <= DateTime.Today; }
			set { }
		}

		public ICommand ClearScheduleCommand { get; set; }

		public ObservableCollection<FeatureInfo> Features { get; set; }

		public ICollectionView FeaturesView
		{
			get { return featuresView ?? (featuresView = CollectionViewSource.GetDefaultView(Features)); }
			set { featuresView = value; }
		}

		public int SelectedFeatureCount
		{
			get { return selectedFeatureCount; }
			set { Set(ref selectedFeatureCount, value, "SelectedFeatureCount"); }
		}

		/// <summary>
		/// One date alone gives a half-empty range, for example a start with no end shows the start
		/// followed by " - ".
		/// </summary>
		public void UpdateDateRangeText()
		{
			DateRange = ExamModeStartDate.HasValue || ExamModeEndDate.HasValue
				? $"{ExamModeStartDate?.ToShortDateString()} - {ExamModeEndDate?.ToShortDateString()}"
				: string.Empty;
			SetTurnOffClearScheduleButtonVisibility();
		}

		/// <summary>
		/// The button that clears the schedule is offered only while a date is set.
		/// </summary>
		public void SetTurnOffClearScheduleButtonVisibility()
		{
			DateRangeSet = ExamModeStartDate.HasValue || ExamModeEndDate.HasValue;
		}

		/// <summary>
		/// Writes ExamSettings.xml (JSON: exam mode, its dates and the features left on) into the
		/// given folder, or into ExportExamSettingsFileDirectoryPath when none is given. With
		/// deployExamSettingsOnly the file is laid out for later use and does not switch exam mode on.
		/// </summary>
		public bool CreateExportExamSettingsFile(string examSettingsFolderPath = "", bool deployExamSettingsOnly = false)
		{
			// A null or empty folder argument falls back to the export folder.
			var folder = string.IsNullOrEmpty(examSettingsFolderPath) ? ExportExamSettingsFileDirectoryPath : examSettingsFolderPath;
			try
			{
				var examSettings = new JObject
				{
					["ExamMode"] = !deployExamSettingsOnly,
					["ExamModeStartDate"] = ExamModeStartDate?.ToString(DateFormat, CultureInfo.InvariantCulture) ?? string.Empty,
					["ExamModeEndDate"] = ExamModeEndDate?.ToString(DateFormat, CultureInfo.InvariantCulture) ?? string.Empty,
					["Features"] = new JArray(Features.Where(f => f.FeatureStatus).Select(f => f.FeatureName))
				};
				// Overwrites any existing file; a missing folder or a denied write throws into the
				// catch and the method returns false.
				File.WriteAllText(Path.Combine(folder, ExamModeConfiguration.ExamSettingsFileName), examSettings.ToString());
				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Error in method: " + ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Deletes the exam settings file from where the current setup writes it; a file that is
		/// not there counts as deleted.
		/// </summary>
		public bool DeleteExamSettingsFile()
		{
			// The folder is chosen from AdvancedExamModeSetup at delete time, not from the setup
			// that wrote the file.
			var folder = AdvancedExamModeSetup ? examModeConfiguration.GetJalnetroProgramDataFolderPath() : ExportExamSettingsFileDirectoryPath;
			try
			{
				var path = Path.Combine(folder, ExamModeConfiguration.ExamSettingsFileName);
				if (File.Exists(path))
				{
					File.Delete(path);
				}
				// Enabled even when there was no file to delete.
				ExamModeToggleIsEnabled = true;
				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Error in method: " + ex.Message);
				return false;
			}
		}

		#endregion

		#region Exam users

		/// <summary>
		/// Captured once, when the view model is constructed.
		/// </summary>
		public string LoggedInUser { get; set; }

		public string ProductCode { get; set; } = string.Empty;

		/// <summary>
		/// Raises no change event; MaxAllocation compares the selected count against it.
		/// </summary>
		public int SeatsRemainingCount { get; set; }

		public ObservableCollection<UserInfo> Users { get; set; }

		public ICollectionView UsersView
		{
			get { return usersView ?? (usersView = CollectionViewSource.GetDefaultView(Users)); }
			set { usersView = value; }
		}

		public int UserCount
		{
			get { return userCount; }
			set { Set(ref userCount, value, "UserCount"); }
		}

		/// <summary>
		/// MaxAllocation depends on this count, so its event is raised as well.
		/// </summary>
		public int SelectedUserCount
		{
			get { return selectedUserCount; }
			set
			{
				Set(ref selectedUserCount, value, "SelectedUserCount");
				RaisePropertyChangedEvent("MaxAllocation");
			}
		}

		/// <summary>
		/// More users are selected than there are seats left.
		/// </summary>
		public bool MaxAllocation
		{
			// For example, 5 users selected with 3 seats remaining gives true. The empty setter
			// matches the interface.
			get { return SelectedUserCount > SeatsRemainingCount; }
			set { }
		}

		public bool SelectAllUsers
		{
			// An empty user list reads as not all selected.
			get { return Users.Count > 0 && Users.All(u => u.UserSelected); }
			set
			{
				foreach (var user in Users)
				{
					user.UserSelected = value;
				}
				RaisePropertyChangedEvent("SelectAllUsers");
			}
		}

		/// <summary>
		/// The user name filter of the user list.
		/// </summary>
		public string SearchUserChanged
		{
			get { return searchUserChanged; }
			set
			{
				// Null is stored as empty, and an empty filter matches every name because IndexOf
				// of "" is 0.
				Set(ref searchUserChanged, value ?? string.Empty, "SearchUserChanged");
				// The filter is replaced on each set with a case-insensitive substring match, so
				// "st" matches "Student01".
				UsersView.Filter = item => ((UserInfo)item).UserName.IndexOf(searchUserChanged, StringComparison.OrdinalIgnoreCase) >= 0;
			}
		}

		public bool IsProgressBarVisible
		{
			get { return isProgressBarVisible; }
			set { Set(ref isProgressBarVisible, value, "IsProgressBarVisible"); }
		}

		public bool ImportExamUsersButton { get; set; } = true;

		public ICommand ImportExamUsersCommand { get; set; }

		public void UpdateSelectedExamUserCount()
		{
			// Counts across all users, including those hidden by the search filter.
			SelectedUserCount = Users.Count(u => u.UserSelected);
		}

		/// <summary>
		/// Lists the user folders beside the current user's folder, each with the exam set up in
		/// it.
		/// </summary>
		public async Task PopulateExamGroupUsers()
		{
			IsProgressBarVisible = true;
			// The parent of the current user's folder, so the list includes the current user's own
			// folder.
			var usersFolder = Path.GetDirectoryName(ApplicationSettings.Instance.CurrentPath.UserPath ?? string.Empty);
			// The directory listing runs off the UI thread; Users is filled after the await, back
			// on the calling context.
			var userFolders = await Task.Run(() => Directory.Exists(usersFolder) ? Directory.GetDirectories(usersFolder) : new string[0]);
			Users.Clear();
			foreach (var folder in userFolders)
			{
				// The folder name doubles as the user name, and UserType follows GroupMode, so any
				// other mode shows "Single".
				var user = new UserInfo(this) { UserName = Path.GetFileName(folder), UserPath = folder, UserType = GroupMode ? "Group" : "Single" };
				// Reads each folder's settings file synchronously on the UI thread.
				ShowExamConfiguration(user);
				Users.Add(user);
			}
			UserCount = Users.Count;
			UpdateSelectedExamUserCount();
			IsProgressBarVisible = false;
		}

		private void ShowExamConfiguration(UserInfo user)
		{
			var examConfiguration = examModeConfiguration.GetUserExamConfiguration(user.UserPath);
			user.ExamModeConfigured = examConfiguration.IsConfigured;
			user.StartDate = examConfiguration.StartDate;
			user.EndDate = examConfiguration.EndDate;
		}

		/// <summary>
		/// Sets the exam up for the selected users.
		/// </summary>
		public async Task<bool> UpdateSelectedUsers()
		{
			var selectedUsers = Users.Where(u => u.UserSelected).Select(u => u.UserPath).ToList();
			return await CreateExamUserSettings(selectedUsers);
		}

		/// <summary>
		/// First writes the file in deploy-only form, with ExamMode false, into the export folder;
		/// if that write fails, nothing is copied.
		/// </summary>
		public async Task<bool> CreateExamUserSettings(List<string> examUsers)
		{
			if (!CreateExportExamSettingsFile(ExportExamSettingsFileDirectoryPath, true))
			{
				return false;
			}
			var copied = await CopySettingsToUserSettingsFoldersParellelAsync(examUsers);
			// Refreshes the shown dates of the rows whose folders were targeted, whether or not
			// the copy succeeded.
			foreach (var user in Users.Where(u => examUsers.Contains(u.UserPath)))
			{
				ShowExamConfiguration(user);
			}
			return copied;
		}

		/// <summary>
		/// Copies the exported exam settings file into every listed user folder at once.
		/// </summary>
		public async Task<bool> CopySettingsToUserSettingsFoldersParellelAsync(List<string> examUsers)
		{
			IsProgressBarVisible = true;
			var source = Path.Combine(ExportExamSettingsFileDirectoryPath, ExamModeConfiguration.ExamSettingsFileName);
			try
			{
				// Overwrites existing files; a failed copy surfaces as an exception and a false
				// result, though other folders may already have been written.
				await Task.Run(() => Parallel.ForEach(examUsers, folder => File.Copy(source, Path.Combine(folder, ExamModeConfiguration.ExamSettingsFileName), true)));
				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Error in method: " + ex.Message);
				return false;
			}
			finally
			{
				// Hides the progress bar on both the success and the failure path.
				IsProgressBarVisible = false;
			}
		}

		/// <summary>
		/// Selects the users named in a text file, one name a line.
		/// </summary>
		public void ImportUsers()
		{
			using (var dialog = new System.Windows.Forms.OpenFileDialog { Filter = "Text files|*.txt;*.csv|All files|*.*" })
			{
				if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				{
					return;
				}
				// Names are trimmed and compared case-insensitively, so duplicates and differences
				// in case collapse to one entry.
				var names = new HashSet<string>(File.ReadAllLines(dialog.FileName).Select(n => n.Trim()), StringComparer.OrdinalIgnoreCase);
				foreach (var user in Users)
				{
					// Users not named in the file are deselected, so an import replaces the
					// current selection.
					user.UserSelected = names.Contains(user.UserName);
				}
			}
		}

		/// <summary>
		/// Saves the selected users' names to a text file, one name a line.
		/// </summary>
		public void ExportUsers()
		{
			// Writes the same one-name-a-line format that ImportUsers reads back.
			using (var dialog = new System.Windows.Forms.SaveFileDialog { Filter = "Text files|*.txt", FileName = "ExamUsers.txt" })
			{
				if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					File.WriteAllLines(dialog.FileName, Users.Where(u => u.UserSelected).Select(u => u.UserName));
				}
			}
		}

		/// <summary>
		/// Gives the selected users the state of this installation's licence.
		/// </summary>
		public void LicenceUsers()
		{
			// None maps to Unlicenced, Basic to Freemium and any other type to Licenced; every
			// selected user gets the same state.
			var licence = new RWLicence();
			licence.Load();
			var state = licence.LicenceType == LicenceType.None ? UserInfo.Licence_State.Unlicenced
				: licence.LicenceType == LicenceType.Basic ? UserInfo.Licence_State.Freemium
				: UserInfo.Licence_State.Licenced;
			foreach (var user in Users.Where(u => u.UserSelected))
			{
				user.LicenceState = state;
			}
		}

		#endregion

		#region Wizard

		/// <summary>
		/// The wizard's current page, 1 to 5; 0 when the wizard is closed.
		/// </summary>
		private int Stage
		{
			get { return stage; }
			set
			{
				// There is no equality check, so every set raises all seven names.
				stage = value;
				foreach (var name in new[] { "Stage1", "Stage2", "Stage3", "Stage4", "Stage5", "BackButton", "NextButton" })
				{
					RaisePropertyChangedEvent(name);
				}
			}
		}

		/// <summary>
		/// Setting false is ignored; only true moves the wizard to that page.
		/// </summary>
		public bool Stage1 { get { return stage == 1; } set { if (value) Stage = 1; } }

		public bool Stage2 { get { return stage == 2; } set { if (value) Stage = 2; } }

		public bool Stage3 { get { return stage == 3; } set { if (value) Stage = 3; } }

		public bool Stage4 { get { return stage == 4; } set { if (value) Stage = 4; } }

		public bool Stage5 { get { return stage == 5; } set { if (value) Stage = 5; } }

		/// <summary>
		/// Back shows from page 2 upward, Next on pages 1 to 4.
		/// </summary>
		public bool BackButton { get { return stage > 1; } set { } }

		public bool NextButton { get { return stage > 0 && stage < 5; } set { } }

		public ICommand StartWizardCommand { get; set; }

		public ICommand NextWizardCommand { get; set; }

		public ICommand BackWizardCommand { get; set; }

		public ICommand ExitWizardCommand { get; set; }

		public ICommand FinishWizardCommand { get; set; }

		#endregion

		#region Users of a shared-ID setup

		/// <summary>
		/// Set once from the constructor's mode string; at most one of the three is true.
		/// </summary>
		public bool SingleMode { get; set; }

		public bool GroupMode { get; set; }

		public bool SharedIDMode { get; set; }

		public string Name { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;

		public string CurrentSharedIDUser { get; set; }

		public ObservableCollection<string> SharedIDUsers { get; set; }

		public PasswordViewModel ConfirmAdminPassword { get; } = new PasswordViewModel();

		public CreateSharedUserViewModel CreateSharedUser { get; } = new CreateSharedUserViewModel();

		/// <summary>
		/// Any load failure is traced and gives an empty list.
		/// </summary>
		private static List<SharedUserItem> LoadSharedUsers()
		{
			try
			{
				return SharedUserItem.Load();
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Error in method: " + ex.Message);
				return new List<SharedUserItem>();
			}
		}

		/// <summary>
		/// Stores the user with the password encrypted; a user of the same name is replaced.
		/// </summary>
		public void AddUser(SharedUserItem sharedUserItem)
		{
			var users = LoadSharedUsers();
			// Names are matched case-sensitively, so differently cased names are stored as
			// separate users.
			users.RemoveAll(u => u.Name == sharedUserItem.Name);
			users.Add(new SharedUserItem { Name = sharedUserItem.Name, Password = Encryption.Encrypt(sharedUserItem.Password, SettingsControl.EncryptionKey).ToString() });
			SharedUserItem.Save(users);
			// The name is added to the shown list only once, even when its stored entry is
			// replaced.
			if (!SharedIDUsers.Contains(sharedUserItem.Name))
			{
				SharedIDUsers.Add(sharedUserItem.Name);
			}
		}

		/// <summary>
		/// Removes every stored entry with that name, but only the first matching name from the
		/// shown list.
		/// </summary>
		public void RemoveUser(string _selectedUser)
		{
			var users = LoadSharedUsers();
			users.RemoveAll(u => u.Name == _selectedUser);
			SharedUserItem.Save(users);
			SharedIDUsers.Remove(_selectedUser);
		}

		#endregion
	}
}
