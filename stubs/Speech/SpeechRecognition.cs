// Stand-in for the product's speech recognition (dictation) components: SpeechRecognition.
// VistaSpeechRecognition drives the Windows speech recognition panels and VistaClientIPC drives
// them from a virtualised build. Neither opens anything here.
using RW8;

namespace SpeechRecognition
{
    public class VistaSpeechRecognition
    {
        public VistaSpeechRecognition(int windowHandle, bool mobile, Locale locale)
        {
        }

        public void OpenSwitchProfile()
        {
        }

        public void OpenVoiceTraining(int windowHandle)
        {
        }

        public void OpenSpeechDictionary(int windowHandle)
        {
        }

        public void OpenMicTraining(int windowHandle)
        {
        }
    }

    public class VistaClientIPC
    {
        public VistaClientIPC(string virtualExePath)
        {
        }

        public void Initialise()
        {
        }

        public void OpenSwitchProfile()
        {
        }

        public void OpenVoiceTraining()
        {
        }

        public void OpenSpeechDictionary()
        {
        }

        public void OpenMicTraining()
        {
        }

        public void SaveSettingsAndClose()
        {
        }
    }
}
