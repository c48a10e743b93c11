/*
 * Tests exam mode against new temporary folders. ToggleExamMode must write the exam settings file
 * into the user folder and set the toolbar flag, and turning it off must undo both. The file is
 * read back through GetUserExamConfiguration and a fresh AdminSettingsViewModel. A second test
 * writes the file through the view model's export.
 */
using System;
using System.IO;
using Jalnetro.AppBar.Wpf.Settings.BL;
using Jalnetro.AppBar.Wpf.Settings.ViewModels;
using Jalnetro.ReadAndWrite.Licensing;
using RW8.Core.FeatureNotifier;
using Xunit;

namespace Jalnetro.Tests
{
    public class ExamModeTests
    {
        /// <summary>
        /// Lets ExamModeConfiguration see a user folder the test chooses instead of the program's
        /// current paths.
        /// </summary>
        private class UserFolder : RW8.ICurrentPaths
        {
            public string UserPath { get; set; }
        }

        private static string NewFolder()
        {
            // A GUID in N format names the folder, so each test starts with an empty folder of its
            // own.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void ExamModeOnWritesTheExamSettingsFileInTheUserFolderAndOffDeletesIt()
        {
            var folder = NewFolder();
            var viewModel = new AdminSettingsViewModel("Single", FeatureChangeNotifier.Instance)
            {
                ExamModeStartDate = new DateTime(2031, 5, 30),
                ExamModeEndDate = new DateTime(2031, 6, 2)
            };
            var toolbarSettings = new AppBarSettings();
            var examMode = new ExamModeConfiguration(viewModel, new UserFolder { UserPath = folder }, toolbarSettings, Activation.GetInstance());
            var examSettingsFile = Path.Combine(folder, ExamModeConfiguration.ExamSettingsFileName);

            // ToggleExamMode returns true when turning on here and false when turning off below.
            Assert.True(examMode.ToggleExamMode(true));
            Assert.True(File.Exists(examSettingsFile));
            Assert.True(toolbarSettings.ExamMode);

            var configuration = examMode.GetUserExamConfiguration(folder);
            Assert.Equal("Yes", configuration.IsConfigured);
            // Dates come back as short-date strings in the current culture, so the expected values
            // are formatted the same way.
            Assert.Equal(new DateTime(2031, 5, 30).ToShortDateString(), configuration.StartDate);
            Assert.Equal(new DateTime(2031, 6, 2).ToShortDateString(), configuration.EndDate);

            // The reloaded view model reads the dates through the process-wide ApplicationSettings
            // user path, so that path is set to the test folder first. The change is never undone.
            ApplicationSettings.Instance.CurrentPath.UserPath = folder;
            var reloaded = new AdminSettingsViewModel("Single", FeatureChangeNotifier.Instance);
            Assert.Equal(new DateTime(2031, 5, 30), reloaded.ExamModeStartDate);
            Assert.Equal(new DateTime(2031, 6, 2), reloaded.ExamModeEndDate);

            Assert.False(examMode.ToggleExamMode(false));
            Assert.False(File.Exists(examSettingsFile));
            Assert.False(toolbarSettings.ExamMode);
            // With the file deleted the configuration reads as an empty string, not as "No".
            Assert.Equal(string.Empty, examMode.GetUserExamConfiguration(folder).IsConfigured);
        }

        [Fact]
        public void AnExamWithoutDatesReadsBackAsNotApplicable()
        {
            var folder = NewFolder();
            // Exporting into the same folder that GetUserExamConfiguration reads lets the exported
            // file be read back as the user's.
            var viewModel = new AdminSettingsViewModel("Single", FeatureChangeNotifier.Instance) { ExportExamSettingsFileDirectoryPath = folder };
            var examMode = new ExamModeConfiguration(viewModel, new UserFolder { UserPath = folder }, new AppBarSettings(), Activation.GetInstance());

            Assert.True(viewModel.CreateExportExamSettingsFile());

            var configuration = examMode.GetUserExamConfiguration(folder);
            Assert.Equal("Yes", configuration.IsConfigured);
            Assert.Equal("n/a", configuration.StartDate);
            Assert.Equal("n/a", configuration.EndDate);
        }
    }
}
