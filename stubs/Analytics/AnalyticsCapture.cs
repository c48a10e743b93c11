// Stand-in for the product's feature analytics (Highlighter_AppBar.AnalyticsCapture): reports the
// toolbar's feature events through the analytics stand-in, which writes them to the trace.
namespace Highlighter_AppBar.AnalyticsCapture
{
    public static class AnalyticsCapture
    {
        public static void SendSpellCheckTurnedOnEvent() => Send("Spell Check - Turned On");

        public static void SendHomophonesCheckStartedEvent() => Send("Homophones - Check Started");

        public static void SendDictionaryOpenedEvent() => Send("Dictionary - Opened");

        public static void SendDictionaryClosedEvent() => Send("Dictionary - Closed");

        public static void SendPictureDictionaryOpenedEvent() => Send("Picture Dictionary - Opened");

        public static void SendPictureDictionaryClosedEvent() => Send("Picture Dictionary - Closed");

        public static void SendVocabSelectedEvent() => Send("Vocabulary - Selected");

        public static void SendVoiceNoteSelectedEvent() => Send("Voice Note - Selected");

        public static void SendAudioMakerEngagedEvent() => Send("Audio Maker - Engaged");

        public static void SendResearchFolderOpenedEvent() => Send("Research Folder - Opened");

        public static void SendPredictionOnEvent() => Send("Prediction - On");

        public static void SendPredictionOffEvent() => Send("Prediction - Off");

        public static void SendPredictionLookup() => Send("Prediction - Lookup");

        public static void PredictionSuggestionSelected(string inputType) => Send("Prediction - Suggestion Selected - " + inputType);

        public static void SendPDFAloudClickedEvent() => Send("PDF Aloud - Clicked");

        public static void SendScanSelectedEvent() => Send("Scan - Selected");

        private static void Send(string eventText)
        {
            Analytics.Analytics.Send(eventText, 1);
        }
    }
}
