/*
 * The contract through which ExamModeConfiguration reaches the admin settings view model: exam
 * mode state and dates, the wizard pages and commands, the exam user list with its counts and
 * filter, and the shared-ID users. ExamModeConfiguration uses AdvancedExamModeSetup,
 * ExportExamSettingsFileDirectoryPath, ExamModeToggleIsEnabled, SettingSectionToggle and the write
 * and delete file methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Management;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RW8;
using Jalnetro.AppBar.Wpf.Settings.BL;
using Jalnetro.AppBar.Wpf.Settings.Windows;
using Jalnetro.ReadAndWrite.Licensing;
using Jalnetro.ReadAndWrite.UI;
using Jalnetro.ReadAndWrite.UI.Commands;
using Jalnetro.ReadAndWrite.Helpers;
using Jalnetro_Presentation_Services.Common_Dialogs;
using PresentationResources = CommonControls;
using System.Windows.Controls;
using CommonControls;

namespace Jalnetro.AppBar.Wpf.Settings.ViewModels
{
	public interface IAdminSettingsViewModel
	{
		bool AdvancedExamModeSetup { get; set; }
		bool AdvancedExamSettings { get; set; }
		bool BackButton { get; set; }
		ICommand BackWizardCommand { get; set; }
		bool BasicExamSettings { get; set; }
		ICommand ClearScheduleCommand { get; set; }
		PasswordViewModel ConfirmAdminPassword { get; }
		CreateSharedUserViewModel CreateSharedUser { get; }
		string CurrentSharedIDUser { get; set; }
		string DateRange { get; set; }
		bool DateRangeSet { get; set; }
		bool ExamMode { get; set; }
		bool ExamModeAdminMessageIsHidden { get; }
		bool ExamModeDate { get; set; }
		DateTime? ExamModeEndDate { get; set; }
		bool ExamModeOn { get; set; }
		DateTime? ExamModeStartDate { get; set; }
		bool ExamModeToggleIsEnabled { get; set; }
		ICommand ExitWizardCommand { get; set; }
		bool ExportExamSettings { get; set; }
		string ExportExamSettingsFileDirectoryPath { get; set; }
		bool ExportSettingsOff { get; set; }
		bool ExportSettingsOn { get; set; }
		ObservableCollection<FeatureInfo> Features { get; set; }
		ICollectionView FeaturesView { get; set; }
		ICommand FinishWizardCommand { get; set; }
		bool GroupMode { get; set; }
		bool ImportExamUsersButton { get; set; }
		ICommand ImportExamUsersCommand { get; set; }
		bool IsProgressBarVisible { get; set; }
		string LoggedInUser { get; set; }
		/// <summary>
		/// AdminSettingsViewModel computes this from the selected count and remaining seats and
		/// ignores writes.
		/// </summary>
		bool MaxAllocation { get; set; }
		string Name { get; set; }
		bool NetworkUserSettings { get; set; }
		bool NextButton { get; set; }
		ICommand NextWizardCommand { get; set; }
		string Password { get; set; }
		string ProductCode { get; set; }
		string SearchUserChanged { get; set; }
		int SeatsRemainingCount { get; set; }
		bool SelectAllUsers { get; set; }
		int SelectedFeatureCount { get; set; }
		int SelectedUserCount { get; set; }
		ISettingSectionToggle SettingSectionToggle { get; set; }
		bool SharedIDMode { get; set; }
		ObservableCollection<string> SharedIDUsers { get; set; }
		/// <summary>
		/// AdminSettingsViewModel computes this from the start date and ignores writes.
		/// </summary>
		bool ShowExamStartingNowMessage { get; set; }
		bool SingleMode { get; set; }
		bool Stage1 { get; set; }
		bool Stage2 { get; set; }
		bool Stage3 { get; set; }
		bool Stage4 { get; set; }
		bool Stage5 { get; set; }
		ICommand StartWizardCommand { get; set; }
		int UserCount { get; set; }
		ObservableCollection<UserInfo> Users { get; set; }
		ICollectionView UsersView { get; set; }

		void AddUser(SharedUserItem sharedUserItem);
		/// <summary>
		/// Copies the exported settings file into each listed folder in parallel and returns false
		/// if any copy fails.
		/// </summary>
		Task<bool> CopySettingsToUserSettingsFoldersParellelAsync(List<string> examUsers);
		Task<bool> CreateExamUserSettings(List<string> examUsers);
		/// <summary>
		/// An empty folder means the export folder; deployExamSettingsOnly false writes ExamMode
		/// true into the file.
		/// </summary>
		bool CreateExportExamSettingsFile(string examSettingsFolderPath = "", bool deployExamSettingsOnly = false);
		/// <summary>
		/// Returns true when the file is gone afterwards, including when it was never there.
		/// </summary>
		bool DeleteExamSettingsFile();
		void ExportUsers();
		void ImportUsers();
		void LicenceUsers();
		void RemoveUser(string _selectedUser);
		void UpdateSelectedExamUserCount();
		Task<bool> UpdateSelectedUsers();
	}

	/// <summary>
	/// AdminSettingsViewModel passes itself to each UserInfo it creates; through this interface the
	/// only call offered is the recount of selected users.
	/// </summary>
	public interface IExamUsers
	{
		void UpdateSelectedExamUserCount();
	}
}
