/*
 * Switches exam mode on or off by having the admin view model write or delete the exam settings
 * file, and reads per-user exam configuration back from that file. ToggleExamMode sends an
 * analytics event when switching on, runs the on or off routine, which reports the mode actually
 * in effect through an out parameter, then pushes that mode to the section toggle, the toolbar
 * settings and the activation buttons. A failed write or delete shows a message dialog and leaves
 * the mode as it was. Reading a user's configuration parses the file as JSON and turns its two
 * dates into short-date strings.
 */
using System;
using System.IO;
using Jalnetro.ReadAndWrite.Licensing;
using Jalnetro.AppBar.Wpf.Settings.ViewModels;
using Jalnetro.AppBar.Wpf.Settings.Windows;


using Newtonsoft.Json.Linq;
using System.Diagnostics;
using Jalnetro_Presentation_Services.Common_Dialogs;
using Jalnetro.ReadAndWrite.Helpers;
using Common_Dialogs = Jalnetro_Presentation_Services.Common_Dialogs;
using CommonControls;

namespace Jalnetro.AppBar.Wpf.Settings.BL
{
	public class ExamModeConfiguration
	{
		private IAdminSettingsViewModel _adminSettingsViewModel;
		private RW8.ICurrentPaths _currentPaths;
		private RW8.IToolbarSettings _toolbarSettings;
		private IActivation _activation;

		/// <summary>
		/// The file holds JSON despite its extension; the same name is used in the user folders,
		/// the program data folder and the export folder.
		/// </summary>
		public const string ExamSettingsFileName = "ExamSettings.xml";

		public ExamModeConfiguration(IAdminSettingsViewModel adminSettingsViewModel, RW8.ICurrentPaths currentPaths, RW8.IToolbarSettings toolbarSettings, IActivation activation)
		{
			_adminSettingsViewModel = adminSettingsViewModel;
			_currentPaths  = currentPaths;
			_toolbarSettings = toolbarSettings;
			_activation = activation;
		}

		/// <summary>
		/// Returns the mode actually in effect: an "on" request can come back false if the settings
		/// file could not be created, and an "off" request true if it could not be deleted.
		/// </summary>
		public bool ToggleExamMode(bool switchOn)
		{
			// Seeded with the request, but always overwritten through the out parameter of
			// whichever branch runs.
			bool examMode = switchOn;
			if (examMode)
			{
				// Sent before the file is written, so the event goes out even when switching on
				// then fails.
				SendAnalytics();
				SwitchExamModeOn(out examMode);
			}
			else
			{
				SwitchExamModeOff(out examMode);
			}
			
			// When no section toggle has been attached, the exam menu items are left as they are.
			if (_adminSettingsViewModel.SettingSectionToggle != null)
			{
				_adminSettingsViewModel.SettingSectionToggle.HideShowExamMenuItems(examMode, Licence.GetInstance().LocaleFromLocaleFolder);
			}

			// This is the same AppBar settings object that AdminSettingsViewModel.ExamMode and
			// ExamModeAdminMessageIsHidden read, so both follow the effective mode.
			_toolbarSettings.ExamMode = examMode;
			// Runs after failed switches too, so the buttons follow the effective mode rather than
			// the request.
			_activation.UpdateToolbarButtonsForExamModeWrapper(!examMode);
			return examMode;
		}

		protected virtual void SendAnalytics()
		{
			Analytics.Analytics.Send(string.Format("Exam Mode - {0} - {1}", Analytics.Analytics.EventAction.On.ToString(), "ON"), 1);
		}

		/// <summary>
		/// Deleting the file is what switches exam mode off; if the delete fails, examMode is
		/// reported as still true and a dialog whose text is fixed English, not a resource lookup,
		/// is shown.
		/// </summary>
		protected virtual void SwitchExamModeOff(out bool examMode)
		{
			examMode = false;
			if (!_adminSettingsViewModel.DeleteExamSettingsFile())
			{
				MessageBoxDialog messageDialog = new MessageBoxDialog();
				messageDialog.WindowTitle = CommonControls.Resources.Instance.GetLocalizedValue("ToolbarTitle");
				messageDialog.MessageText = "Exam Mode can't be switched off. \n\nPlease switch on Debug Mode in Advanced settings to see more information.";
				messageDialog.ShowDialog();
				examMode = true;
				return;
			}
		}
		
		/// <summary>
		/// Advanced setup writes to the shared program data folder and then disables the toggle,
		/// which DeleteExamSettingsFile enables again; the basic setup writes to the user's own
		/// folder.
		/// </summary>
		protected virtual void SwitchExamModeOn(out bool examMode)
		{
			bool examSettingsFileCreated;
			// Stays empty in the basic setup, where it is never read.
			string jalnetroProgramDataFolderPath = "";
			if (_adminSettingsViewModel.AdvancedExamModeSetup)
			{
				jalnetroProgramDataFolderPath = GetJalnetroProgramDataFolderPath();
				examSettingsFileCreated = _adminSettingsViewModel.CreateExportExamSettingsFile(jalnetroProgramDataFolderPath);
				if (examSettingsFileCreated)
				{
					_adminSettingsViewModel.ExamModeToggleIsEnabled = false;
				}
			}
			else
			{
				// Overwrites any export folder chosen earlier, so a basic switch-on always writes
				// into the user folder.
				_adminSettingsViewModel.ExportExamSettingsFileDirectoryPath = _currentPaths.UserPath;
				examSettingsFileCreated = _adminSettingsViewModel.CreateExportExamSettingsFile();
			}
			
			if (!examSettingsFileCreated)
			{
				MessageBoxDialog newDialogMessage = new MessageBoxDialog();

				// Only the advanced setup gets the folder-access message; if its folder exists and
				// is writable, the generic debug-mode message below is shown instead.
				if (_adminSettingsViewModel.AdvancedExamModeSetup)
				{
					// A missing folder is reported without probing; an existing one is probed by
					// actually creating a file in it.
					if (!Directory.Exists(jalnetroProgramDataFolderPath) || !IsDirectoryWritable(jalnetroProgramDataFolderPath))
					{
						newDialogMessage = new MessageBoxDialog();
						newDialogMessage.WindowTitle = CommonControls.Resources.Instance.GetLocalizedValue("ToolbarTitle");
						string messageText = CommonControls.Resources.Instance.GetLocalizedValue("AdminSettingsExamModeCantBeSwitched") + " " + "\n\n" + CommonControls.Resources.Instance.GetLocalizedValue("AdminSettingsExamModeFolderPathAccessCheck") + " " + "\n" + jalnetroProgramDataFolderPath;
						newDialogMessage.MessageText = messageText;
						newDialogMessage.ShowDialog();
						examMode = false;
						return;
					}
				}

				newDialogMessage.WindowTitle = CommonControls.Resources.Instance.GetLocalizedValue("ToolbarTitle");
				string messageText2 = CommonControls.Resources.Instance.GetLocalizedValue("AdminSettingsExamModeCantBeSwitched") + " " + "\n\n" + CommonControls.Resources.Instance.GetLocalizedValue("AdminSettingsExamModeSwitchOnDebugMode");
				newDialogMessage.MessageText = messageText2;
				newDialogMessage.ShowDialog();
				examMode = false;
				return;
			}

			examMode = true;
		}

		/// <summary>
		/// Creates a randomly named file with a one-byte buffer that the system deletes on close;
		/// any exception counts as not writable unless throwIfFails rethrows it.
		/// </summary>
		private bool IsDirectoryWritable(string dirPath, bool throwIfFails = false)
		{
			try
			{
				using (var fs = File.Create(
					Path.Combine(dirPath, Path.GetRandomFileName()),
					1,
					FileOptions.DeleteOnClose))
				{ }
				return true;
			}
			catch
			{
				if (throwIfFails)
					throw;
				else
					return false;
			}
		}

		/// <summary>
		/// Passing false for deploy-only means the file written to the program data folder has
		/// ExamMode true; unlike SwitchExamModeOn, neither the toggle nor the toolbar state is
		/// touched.
		/// </summary>
		internal bool ExamModeDeviceOnlySetup()
		{
			string jalnetroProgramDataFolderPath = GetJalnetroProgramDataFolderPath();
			return _adminSettingsViewModel.CreateExportExamSettingsFile(jalnetroProgramDataFolderPath, false);
		}

		/// <summary>
		/// CommonApplicationData plus Jalnetro\ReadAndWrite, for example
		/// C:\ProgramData\Jalnetro\ReadAndWrite on a default Windows install; the folder is not
		/// created here.
		/// </summary>
		internal string GetJalnetroProgramDataFolderPath()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Jalnetro\\ReadAndWrite");
		}

		/// <summary>
		/// IsConfigured is "Yes" when the file exists and empty otherwise; the dates are empty when
		/// there is no file, and "n/a" when the file gives neither date or cannot be read.
		/// </summary>
		internal ExamConfiguration GetUserExamConfiguration(string userFolderPath)
		{
			ExamConfiguration examConfiguration = new ExamConfiguration();
			string ExamSettingsFilePath = System.IO.Path.Combine(userFolderPath, ExamSettingsFileName);
			if (File.Exists(ExamSettingsFilePath))
			{
				examConfiguration.IsConfigured = "Yes";

				//get StarDate and EndDate from exam settings file
				string startDate = "";
				string endDate = "";
				GetExamDateFromExamSettingsFile(out startDate, out endDate, ExamSettingsFilePath);
				
				// One date on its own keeps both as read, so a start date with an empty end keeps
				// the empty end instead of "n/a".
				if (!string.IsNullOrEmpty(startDate) || !string.IsNullOrEmpty(endDate))
				{
					examConfiguration.StartDate = startDate;
					examConfiguration.EndDate = endDate;
				}
				else
				{
					examConfiguration.StartDate = "n/a";
					examConfiguration.EndDate = "n/a";
				}
			}
			else
			{
				examConfiguration.IsConfigured = "";
				examConfiguration.StartDate = "";
				examConfiguration.EndDate = "";
			}
			return examConfiguration;
		}

		/// <summary>
		/// Any failure, such as bad JSON, a missing key or an unparsable date, sets both outputs to
		/// null, which also discards a start date that had already been read.
		/// </summary>
		private void GetExamDateFromExamSettingsFile(out string startDate, out string endDate, string examsettingsFilePath)
		{
			try
			{

				JObject myobj = new JObject();
				string json = string.Empty;
				using (StreamReader r = new StreamReader(examsettingsFilePath))
				{
					json = r.ReadToEnd();
				}
				myobj = JObject.Parse(json);

				// A missing key gives a null token from the JObject indexer, and calling ToString
				// on it throws into the catch below.
				startDate = myobj["ExamModeStartDate"].ToString();

				if (!string.IsNullOrEmpty(startDate))
				{
					var dateObject = DateTimeEx.ParseAsUniversalDateFormat(startDate);
					// Value throws if the parse gave no date; ToShortDateString formats in the
					// current culture, so the result depends on the machine's locale.
					startDate = dateObject.Value.ToShortDateString();
				}

				endDate = myobj["ExamModeEndDate"].ToString();

				if (!string.IsNullOrEmpty(endDate))
				{
					var endDateObject = DateTimeEx.ParseAsUniversalDateFormat(endDate);
					endDate = endDateObject.Value.ToShortDateString();
				}

			}
			catch (Exception ex)
			{
				startDate = null;
				endDate = null;
				Trace.WriteLine("Error in method: " + ex.ToString());
			}
		}

        /// <summary>
        /// Display strings that ShowExamConfiguration copies straight onto a UserInfo row.
        /// </summary>
        internal struct ExamConfiguration
        {
            internal string IsConfigured;
            internal string StartDate;
            internal string EndDate;
        }
	}
}
