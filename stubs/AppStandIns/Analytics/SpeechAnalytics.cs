// Stand-in for the product's speech analytics (RW8.SpeechAnalytics): reports the toolbar's play,
// pause, stop, rewind and forward clicks through the analytics stand-in.
namespace RW8
{
    public static class SpeechAnalytics
    {
        public static void SendPlayButtonClickEvent(object speechManager, bool fromScreenshotReader = false)
        {
            Send("Play", fromScreenshotReader);
        }

        public static void SendPauseButtonClickEvent()
        {
            Send("Pause", false);
        }

        public static void SendStopButtonClickEvent(bool fromScreenshotReader = false)
        {
            Send("Stop", fromScreenshotReader);
        }

        public static void SendRewindButtonClickEvent()
        {
            Send("Rewind", false);
        }

        public static void SendForwardButtonClickEvent()
        {
            Send("Forward", false);
        }

        private static void Send(string button, bool fromScreenshotReader)
        {
            Analytics.Analytics.Send((fromScreenshotReader ? "Screenshot Reader - " : "Speech - ") + button + " - " + Analytics.Analytics.EventAction.Clicked);
        }
    }
}
