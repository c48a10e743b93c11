using System.Diagnostics;
using Microsoft.Win32;

namespace Jalnetro_Technical_Services.General
{
    public static class FileUtilities
    {
        /// <summary>
        /// Opens a file with the program Windows associates with it.
        /// </summary>
        public static void LaunchFile(string fileName)
        {
            Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
        }

        /// <summary>
        /// Starts a program with arguments.
        /// </summary>
        public static void LaunchFile(string arguments, string fileName)
        {
            Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = true });
        }

        /// <summary>
        /// Opens a web page or HTML file in the default browser, maximised if asked.
        /// </summary>
        public static void LaunchHTMLPage(string url, bool maximised = false)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true, WindowStyle = maximised ? ProcessWindowStyle.Maximized : ProcessWindowStyle.Normal });
        }

        /// <summary>
        /// The lower-case command line of the default web browser; empty when none is registered.
        /// </summary>
        public static string GetSystemDefaultBrowser()
        {
            string progId = Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice", "ProgId", null) as string ?? "http";
            string command = Registry.GetValue(@"HKEY_CLASSES_ROOT\" + progId + @"\shell\open\command", null, null) as string;
            return (command ?? string.Empty).ToLower();
        }
    }
}
