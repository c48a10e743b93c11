/*
 * Starts a process named lockdownbrowser and checks that ProcessMonitor, polling every 50 ms,
 * finds it and reports it exactly once.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Jalnetro.AppBar.Wpf;
using Xunit;

namespace Jalnetro.Tests
{
    public class ProcessMonitorTests
    {
        private class CountingProgress : IProgress<bool>
        {
            /// <summary>
            /// Report may run on the monitor's thread while the test thread reads this, hence
            /// Interlocked.
            /// </summary>
            public int Reports;

            public void Report(bool value)
            {
                Interlocked.Increment(ref Reports);
            }
        }

        [Fact]
        public void ReportsALockdownBrowserOnce()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The copied sleep runs under the name lockdownbrowser; exec replaces the shell, so
            // Kill in finally ends that same process.
            var browser = Process.Start("/bin/sh", $"-c \"cp /bin/sleep {folder}/lockdownbrowser && exec {folder}/lockdownbrowser 30\"");
            var monitor = new ProcessMonitor(null);
            // Polls every 50 ms instead of every 10 s.
            typeof(ProcessMonitor).GetField("interval", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(monitor, 50);
            var progress = new CountingProgress();
            try
            {
                monitor.Start(progress);
                var deadline = DateTime.Now.AddSeconds(10);
                while (progress.Reports == 0 && DateTime.Now < deadline)
                {
                    Thread.Sleep(50);
                }
                // Gives about ten more polls at 50 ms, so a repeated report for the same process
                // would be counted.
                Thread.Sleep(500);

                Assert.True(monitor.ProcessFound);
                Assert.Equal(1, progress.Reports);
            }
            finally
            {
                monitor.Stop();
                browser.Kill();
            }
        }
    }
}
