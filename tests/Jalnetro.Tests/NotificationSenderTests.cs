/*
 * Replaces the notifications program with a shell script that writes down its arguments. It then
 * calls NotificationSender's private ShowNotification by reflection and checks that message,
 * button and link arrive as separate arguments, byte for byte.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Jalnetro.AppBar.Wpf;
using Xunit;

namespace Jalnetro.Tests
{
    public class NotificationSenderTests
    {
        [Fact]
        public void TheNotificationsProgramGetsMessageButtonAndLinkUnchanged()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Notifications");
            Directory.CreateDirectory(folder);
            string received = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // The notifications program here writes down the arguments it was given, one a line.
            string program = Path.Combine(folder, "ReadAndWrite Notifications.exe");
            // printf with '%s\n' puts each argument on its own line, so an empty argument still
            // gives an empty line.
            File.WriteAllText(program, "#!/bin/sh\nprintf '%s\\n' \"$@\" > '" + received + "'\n");
            Process.Start("chmod", "+x \"" + program + "\"").WaitForExit();

            Type senderType = typeof(ProcessMonitor).Assembly.GetType("Jalnetro.ReadAndWrite.UI.Notifications.NotificationSender");
            object sender = Activator.CreateInstance(senderType, true);
            senderType.GetMethod("ShowNotification", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(sender, new object[] { "Say \"a\\\"b\"", @"C:\dir\", "" });

            Assert.Equal(new[] { "--m", "Say \"a\\\"b\"", "--b", @"C:\dir\", "--l", "" }, File.ReadAllLines(received));
            File.Delete(program);
        }
    }
}
