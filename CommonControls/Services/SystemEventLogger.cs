using System;
using System.Diagnostics;

namespace Jalnetro_Presentation_Services.Logging_Utilities
{
    /// <summary>
    /// Entries for the Windows Application event log.
    /// </summary>
    public static class SystemEventLogger
    {
        private const string Source = "Jalnetro";

        /// <summary>
        /// Registers the event source, which needs administrator rights; without them the source
        /// stays unregistered.
        /// </summary>
        public static void InitialiseSystemEventLogger()
        {
            try
            {
                if (!EventLog.SourceExists(Source))
                {
                    EventLog.CreateEventSource(Source, "Application");
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Event source not registered: " + ex.Message);
            }
        }
    }
}
