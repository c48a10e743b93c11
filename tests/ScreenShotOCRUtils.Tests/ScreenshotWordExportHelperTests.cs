using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace ScreenShotOCRUtils.Tests
{
    /// <summary>
    /// No Word runs here and COM cannot create one, so a delivered file goes to the shell or to
    /// the AppLauncher.exe beside TS_ORIGIN. Mono's shell finds no opener for documents and runs
    /// an executable file itself, so the delivered file and the launcher are scripts that write
    /// down the path they were given.
    /// </summary>
    public class ScreenshotWordExportHelperTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ssocr-" + Guid.NewGuid().ToString("N"));
        private readonly string rtf;
        private readonly string received;

        public ScreenshotWordExportHelperTests()
        {
            Directory.CreateDirectory(dir);
            rtf = Path.Combine(dir, "ocr.rtf");
            received = Path.Combine(dir, "received.txt");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TS_ORIGIN", null);
            Directory.Delete(dir, true);
        }

        private void WriteRecorder(string file, string arg)
        {
            File.WriteAllText(file, "#!/bin/sh\necho \"" + arg + "\" > '" + received + "'\n");
            Process.Start("chmod", "+x \"" + file + "\"").WaitForExit();
        }

        private string WaitForReceived()
        {
            for (int i = 0; i < 50 && !File.Exists(received); i++)
                Thread.Sleep(100);
            return File.ReadAllText(received).Trim();
        }

        [Fact]
        public void MissingFile_GivesFalseAndTheMessage()
        {
            string missing = Path.Combine(dir, "none.rtf");
            Assert.False(ScreenshotWordExportHelper.DeliverToWord(missing, false, out string error));
            Assert.Equal("Screenshot export file was not found: " + missing, error);
        }

        [Fact]
        public void NoWord_HandsTheFileToTheShell()
        {
            WriteRecorder(rtf, "$0");
            Assert.True(ScreenshotWordExportHelper.DeliverToWord(rtf, false, out string error), error);
            Assert.Null(error);
            Assert.Equal(rtf, WaitForReceived());
        }

        [Fact]
        public void TsOrigin_HandsTheFileToAppLauncher()
        {
            // TS_ORIGIN is a Windows path, cut at its last backslash; Mono reads backslashes as slashes.
            Environment.SetEnvironmentVariable("TS_ORIGIN", dir + "\\Origin.exe");
            WriteRecorder(Path.Combine(dir, "AppLauncher.exe"), "$1");
            File.WriteAllText(rtf, @"{\rtf1 text}");
            Assert.True(ScreenshotWordExportHelper.DeliverToWord(rtf, true, out string error), error);
            Assert.Null(error);
            Assert.Equal(rtf, WaitForReceived());
        }

        [Fact]
        public void TsOriginWithoutFolder_GivesFalse()
        {
            Environment.SetEnvironmentVariable("TS_ORIGIN", "Origin.exe");
            File.WriteAllText(rtf, @"{\rtf1 text}");
            Assert.False(ScreenshotWordExportHelper.DeliverToWord(rtf, true, out string error));
            Assert.NotNull(error);
        }
    }
}
