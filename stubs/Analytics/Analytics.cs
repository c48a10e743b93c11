// Stand-in for the product's usage analytics (Analytics), which reports toolbar events to the
// maker's analytics service. This one sends nothing anywhere: each event is written to the trace.
using System.Diagnostics;

namespace Analytics
{
    public class Analytics
    {
        public enum EventAction
        {
            Clicked,
            Selected,
            On,
            Search,
            Trigger
        }

        /// <summary>The kind of window the user is working in when the event happens.</summary>
        public static string ScreenView { get; set; } = string.Empty;

        public static string MSWordVersion { get; set; } = string.Empty;

        public static void Send(string eventText, int value = 1)
        {
            Trace.WriteLine("Analytics event: " + eventText + " (" + value + ") in " + ScreenView);
        }
    }
}
