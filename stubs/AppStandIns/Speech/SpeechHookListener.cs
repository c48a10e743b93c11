// Stand-in for the product's speech hook listener (RW8.SpeechHookListener), which hooks the keyboard
// for speech and spelling as the user types. This one sets no hooks, so it raises no typing events;
// what it is asked to speak goes to the speech manager.
using System;
using System.Collections;
using Speech.Objects;

namespace RW8
{
    public class SpeechHookListener : ISpeechHookListener, IVoiceSpeedChanger
    {
        public delegate void OpenSpellDialogDelegate(object sender, SpellDialogEventArgs e);
        public delegate void SimpleDelegate();
        public delegate void ScreenshotHighlightDelegate(object sender, ScreenshotEventArgs e);
        public delegate void delegTextReaderOpenedMessage();

        public event OpenSpellDialogDelegate OpenSpellDialogEvent;
        public event SimpleDelegate WordTyped;
        public event ScreenshotHighlightDelegate ScreenshotHightlightEvent;
        public event delegTextReaderOpenedMessage TextReaderOpenedMessage;
        public event EventHandler SpeechComponentChanged;
        public event EventHandler VoiceSpeedChanged;

        private static SpeechHookListener _instance;

        public static SpeechHookListener Instance
        {
            get { return _instance ?? (_instance = new SpeechHookListener()); }
        }

        public ISpeechManager SpeechManager { get; } = new SpeechManager();

        public double DPIRatio { get; set; }

        public void StopSpeech()
        {
            SpeechManager.Stop();
        }

        /// <summary>
        /// Speaks the words recognised in a screenshot.
        /// </summary>
        public void SpeakScreenShot(ArrayList words)
        {
            if (words != null)
                SpeechManager.SpeechText(string.Join(" ", words.ToArray()), new ArrayList(), false);
        }

        public void PredictFunctionKeyHook(bool hook)
        {
        }

        public void AssignSpeechBookmarkEvent()
        {
        }
    }
}
