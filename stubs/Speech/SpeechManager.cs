// Stand-in for the product's speech manager (Speech.Objects): it speaks through the Windows speech
// synthesiser (System.Speech) instead of the product's voice engines.
using System;
using System.Collections;
using System.Speech.Synthesis;

namespace Speech.Objects
{
    public interface ISpeechManager
    {
        string CurrentSpeech();
        void SpeechText(string text, ArrayList htmlWords, bool addPause);
        void SpeechText(string text, SpeechManager.CONTEXT context, ArrayList htmlWords, bool addPause);
        void Pause();
        void Resume();
        void Stop();
        ArrayList GetEngineNames();
    }

    public interface ISpeechHookListener
    {
        ISpeechManager SpeechManager { get; }

        event EventHandler SpeechComponentChanged;
    }

    public class SpeechManager : ISpeechManager
    {
        [Flags]
        public enum CONTEXT { MANUAL = 1, USE_DICTIONARY = 2, USE_PRON = 4 }

        private SpeechSynthesizer _synthesizer;

        private SpeechSynthesizer Synthesizer
        {
            get
            {
                if (_synthesizer == null)
                {
                    _synthesizer = new SpeechSynthesizer();
                    _synthesizer.SetOutputToDefaultAudioDevice();
                }
                return _synthesizer;
            }
        }

        /// <summary>
        /// "InProgress" while speaking, "Paused" while paused, otherwise "Stopped".
        /// </summary>
        public string CurrentSpeech()
        {
            if (_synthesizer == null)
                return "Stopped";
            switch (_synthesizer.State)
            {
                case SynthesizerState.Speaking:
                    return "InProgress";
                case SynthesizerState.Paused:
                    return "Paused";
                default:
                    return "Stopped";
            }
        }

        public void SpeechText(string text, ArrayList htmlWords, bool addPause)
        {
            SpeechText(text, CONTEXT.MANUAL, htmlWords, addPause);
        }

        /// <summary>
        /// Stops what is being spoken and speaks the text; the word list and pause flag are not used.
        /// </summary>
        public void SpeechText(string text, CONTEXT context, ArrayList htmlWords, bool addPause)
        {
            if (string.IsNullOrWhiteSpace(text))
                return;
            Synthesizer.SpeakAsyncCancelAll();
            Synthesizer.SpeakAsync(text);
        }

        public void Pause()
        {
            _synthesizer?.Pause();
        }

        public void Resume()
        {
            _synthesizer?.Resume();
        }

        public void Stop()
        {
            _synthesizer?.SpeakAsyncCancelAll();
        }

        /// <summary>
        /// The names of the installed voices.
        /// </summary>
        public ArrayList GetEngineNames()
        {
            ArrayList names = new ArrayList();
            foreach (InstalledVoice voice in Synthesizer.GetInstalledVoices())
            {
                names.Add(voice.VoiceInfo.Name);
            }
            return names;
        }
    }
}
