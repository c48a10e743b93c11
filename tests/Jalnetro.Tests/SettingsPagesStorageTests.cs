/*
 * Sets values on several settings pages in the ApplicationSettings singleton, saves them with
 * Storage and builds a new Storage on the same folder to load them back. Then it damages two
 * values in the saved file and reloads. An unreadable enum and an unreadable number must fall back
 * to their defaults, while the untouched values still load.
 */
using System;
using System.IO;
using Xunit;

namespace Jalnetro.Tests
{
    /// <summary>
    /// The settings pages' values in the settings file, saved and loaded by Storage as at the next
    /// start.
    /// </summary>
    public class SettingsPagesStorageTests
    {
        [Fact]
        public void PageValuesSurviveASaveAndAReloadAndADamagedValueKeepsItsDefault()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Both paths are the same temporary folder, so the file saved here is the one each
            // later Storage loads.
            var storage = new Storage(folder, folder);
            var settings = ApplicationSettings.Instance;
            // Mode and Brightness are set away from the defaults asserted at the end, TintScreen
            // and 50, so a reload that lost them would show.
            settings.ScreenMasking.Mode = ScreenMaskingSettings.MaskMode.UnderlineCursor;
            settings.ScreenMasking.UnderlineCursorColour = "#FF0000FF";
            settings.ScreenMasking.UnderlineCursorOpacity = 20;
            settings.Prediction.FollowCursor = false;
            settings.Prediction.SpeakWordWhenClicked = true;
            settings.Prediction.InsertWordWhenClicked = false;
            settings.Speech.UseSpeechWithDragon = true;
            settings.Speech.TextReaderOneWordDisplayFontSize = 72;
            settings.Scanning.Brightness = 80;
            settings.Scanning.EpubHeadings = true;
            settings.ScreenshotReader.ScreenshotTo = AppBarSettings.Screenshot.ScreenshotToReader;
            storage.SaveSettings();

            // Built only for its effect: it loads the saved file back into
            // ApplicationSettings.Instance, which is read again on the next line.
            new Storage(folder, folder);
            var reloaded = ApplicationSettings.Instance;
            Assert.Equal(ScreenMaskingSettings.MaskMode.UnderlineCursor, reloaded.ScreenMasking.Mode);
            Assert.Equal("#FF0000FF", reloaded.ScreenMasking.UnderlineCursorColour);
            Assert.Equal(20, reloaded.ScreenMasking.UnderlineCursorOpacity);
            Assert.Equal(new[] { false, true, false }, new[] { reloaded.Prediction.FollowCursor, reloaded.Prediction.SpeakWordWhenClicked, reloaded.Prediction.InsertWordWhenClicked });
            Assert.True(reloaded.Speech.UseSpeechWithDragon);
            Assert.Equal(72, reloaded.Speech.TextReaderOneWordDisplayFontSize);
            Assert.Equal(80, reloaded.Scanning.Brightness);
            Assert.True(reloaded.Scanning.EpubHeadings);
            Assert.Equal(AppBarSettings.Screenshot.ScreenshotToReader, reloaded.ScreenshotReader.ScreenshotTo);

            // Storage joins the user folder and the file name with a backslash, as on Windows.
            var file = folder + "\\" + Storage.RWCurrentSettingsFileName;
            // The file holds Key=Value text. Sideways names no MaskMode and bright is not a
            // number, so each value must be rejected on its own.
            File.WriteAllText(file, File.ReadAllText(file).Replace("Mode=UnderlineCursor", "Mode=Sideways").Replace("Brightness=80", "Brightness=bright"));
            new Storage(folder, folder);
            // TintScreen and 50 are the fallback values. The unchanged colour shows that one bad
            // entry does not discard the rest of the file.
            Assert.Equal(ScreenMaskingSettings.MaskMode.TintScreen, ApplicationSettings.Instance.ScreenMasking.Mode);
            Assert.Equal(50, ApplicationSettings.Instance.Scanning.Brightness);
            Assert.Equal("#FF0000FF", ApplicationSettings.Instance.ScreenMasking.UnderlineCursorColour);
        }
    }
}
