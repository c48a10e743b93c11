// Stand-in for the client of the product's service bridge (ServiceBridge), a separate program that
// serves some features (dictionary window, prediction, PDF reader) for some languages. This one
// starts ServiceBridge.exe from the application folder when it is installed there and sends it
// requests, one JSON line each, over its named pipe. Without that program no feature is served
// through it.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace ServiceBridge
{
    public enum Feature
    {
        Dictionary,
        Prediction
    }

    public static class Logic
    {
        private const string ProcessName = "ServiceBridge";
        private static string _language = string.Empty;

        private static string ExecutablePath
        {
            get { return Path.Combine(Application.StartupPath, ProcessName + ".exe"); }
        }

        public static class ServiceBridgeActions
        {
            public const string dictionaryWindow = "dictionaryWindow";
        }

        public static class FeatureChecker
        {
            /// <summary>A feature goes through the bridge only when the bridge program is installed.</summary>
            public static bool UseServiceBridgeFeatureForLocale(Feature feature, string language)
            {
                return File.Exists(ExecutablePath);
            }
        }

        public static void CurrentLanguageChanged(string language)
        {
            _language = language ?? string.Empty;
        }

        /// <summary>Starts the bridge if it is not running; returns its running processes (none when it is not installed).</summary>
        public static Process[] StartServiceBridge(object toolbar)
        {
            Process[] running = Process.GetProcessesByName(ProcessName);
            if (running.Length == 0 && File.Exists(ExecutablePath))
            {
                Process.Start(ExecutablePath)?.WaitForInputIdle(5000);
                running = Process.GetProcessesByName(ProcessName);
            }
            return running;
        }

        public static string CreateJSonRequestMessageString(string text, string action)
        {
            return CreateJSonRequestMessageString(text, action, string.Empty, null, string.Empty);
        }

        public static string CreateJSonRequestMessageString(string text, string action, string filePath, string options, string directory)
        {
            var request = new
            {
                action,
                text,
                filePath = filePath ?? string.Empty,
                options = options ?? string.Empty,
                directory = directory ?? string.Empty,
                language = _language
            };
            return new JavaScriptSerializer().Serialize(request);
        }

        /// <summary>Sends one request line to the bridge; it is dropped when the bridge is not listening.</summary>
        public static void ServiceBridgeMsg(string request, bool waitForReply)
        {
            try
            {
                using (var pipe = new NamedPipeClientStream(".", ProcessName, PipeDirection.InOut))
                {
                    pipe.Connect(2000);
                    byte[] line = Encoding.UTF8.GetBytes(request + "\n");
                    pipe.Write(line, 0, line.Length);
                    pipe.Flush();
                    if (waitForReply)
                    {
                        new StreamReader(pipe, Encoding.UTF8).ReadLine();
                    }
                }
            }
            catch (Exception ex) when (ex is TimeoutException || ex is IOException)
            {
                Trace.WriteLine("Service bridge is not listening: " + ex.Message);
            }
        }
    }
}
