/*
 * Shows a notification by starting a helper executable in the Notifications folder under the
 * application base directory. Message, button text and link are passed as --m, --b and --l
 * options, each quoted and escaped. The call waits for the helper to exit and traces its output,
 * so it blocks the calling thread for the helper's whole run. If the executable is absent, only a
 * trace line is written.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace Jalnetro.ReadAndWrite.UI.Notifications
{
    class NotificationSender
    {
        private const string ParameterMarker = "--";
        private const string MessageParameter = "m";
        private const string ButtonTextParameter = "b";
        private const string LinkParameter = "l";
        private string notificationsExePath;

        public NotificationSender()
        {
            this.notificationsExePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Notifications", "ReadAndWrite Notifications.exe");
        }

        internal void ShowNotification(string message, string buttonText, string link)
        {
            var parametersDict = new Dictionary<string, string>();

            parametersDict.Add(MessageParameter, message);
            parametersDict.Add(ButtonTextParameter, buttonText);
            parametersDict.Add(LinkParameter, link);
            string arguments = BuildArgumentsString(parametersDict);

            StartNotificationsExeProcess(arguments);
        }

        private string BuildArgumentsString(Dictionary<string, string> arguments)
        {
            StringBuilder sb = new StringBuilder();
            // A null value joins as empty, giving an empty quoted option; the trailing space after
            // the last option is trimmed, e.g. --m "Hi" --b "OK" --l "".
            arguments.ToList().ForEach(a => sb.Append(ParameterMarker + a.Key + " \"" + EscapeArgumentValue(a.Value) + "\" "));
            return sb.ToString().Trim();
        }

        /// <summary>
        /// Escapes a value for a Windows command line wrapped in double quotes: backslashes are
        /// literal unless they come before a quote. A run of n backslashes before a quote becomes
        /// 2n+1 backslashes so the quote stays literal, e.g. a\"b becomes a\\\"b. Trailing
        /// backslashes are doubled so the closing quote still ends the argument, e.g. C:\dir\
        /// becomes C:\dir\\.
        /// </summary>
        private static string EscapeArgumentValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            StringBuilder escaped = new StringBuilder();
            int backslashes = 0;

            foreach (char c in value)
            {
                if (c == '\\')
                {
                    // Backslashes are held back and counted until the next character shows whether
                    // they need doubling.
                    backslashes++;
                    continue;
                }

                if (c == '"')
                {
                    escaped.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    escaped.Append('\\', backslashes);
                }

                escaped.Append(c);
                backslashes = 0;
            }

            escaped.Append('\\', backslashes * 2);
            return escaped.ToString();
        }

        private void StartNotificationsExeProcess(string arguments)
        {
            Trace.WriteLine("Showing Windows Toast Notification message with args: " + arguments);
            if (File.Exists(notificationsExePath))
            {
                using (var process = new Process())
                {
                    process.StartInfo.FileName = this.notificationsExePath;
                    process.StartInfo.Arguments = arguments;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.RedirectStandardError = true;
                    process.Start();
                    Trace.WriteLine("Output from Notifications exe...");
                    // Both streams are read to the end before WaitForExit, so this waits until the
                    // helper closes its output.
                    Trace.WriteLine(process.StandardOutput.ReadToEnd());
                    Trace.WriteLine(process.StandardError.ReadToEnd());
                    process.WaitForExit();
                }
            }
            else
            {
                Trace.WriteLine("'" + this.notificationsExePath + "' does not exist");
            }
        }
    }
}
