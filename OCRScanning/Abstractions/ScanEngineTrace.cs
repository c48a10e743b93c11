/*
 * Writes one Trace line for each scan engine event: a launch, a launch failure, or a closed
 * window. The engine is named by its ToString value, and the output goes to whichever Trace
 * listeners are configured.
 */
using System.Diagnostics;

namespace Scanning.Ocr.Abstractions
{
    /// <summary>
    /// Traces which scan engine the toolbar launches and closes.
    /// </summary>
    public static class ScanEngineTrace
    {
        public static void LogLaunch(ScanOcrEngine engine, string language)
        {
            // For example, launching Legacy for "en-GB" writes "Scan: launching Legacy for
            // language en-GB.".
            Trace.WriteLine("Scan: launching " + engine + " for language " + language + ".");
        }

        public static void LogLaunchError(ScanOcrEngine engine, string message)
        {
            Trace.WriteLine("Scan: " + engine + " failed to launch: " + message);
        }

        public static void LogWindowClosed(ScanOcrEngine engine)
        {
            Trace.WriteLine("Scan: " + engine + " window closed.");
        }
    }
}
