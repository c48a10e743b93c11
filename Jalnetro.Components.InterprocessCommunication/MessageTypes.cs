/*
 * Names for the message types that client and server exchange; every value is upper case, so it
 * matches the types the server produces when upper-casing is on.
 */
namespace Jalnetro.Components.InterprocessCommunication
{
    public static class MessageTypes
    {
        public const string Ping = "PING";
        public const string GetSelectedText = "GET_SELECTED_TEXT";
        public const string Speak = "SPEAK";
        public const string SpeakNextWord = "SPEAK_NEXT_WORD";
        public const string FastForward = "FAST_FORWARD";
        public const string Rewind = "REWIND";
        public const string StopSpeaking = "STOP_SPEAKING";
        public const string Closing = "CLOSING";
        public const string Settings = "SETTINGS";
    }
}
