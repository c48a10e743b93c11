/*
 * Binds the voice note page's insert-in-document option straight to the injected
 * IVoiceNoteSettings, holding no value of its own.
 */
using RW8;
using Jalnetro.ReadAndWrite.UI;

namespace Jalnetro.AppBar.Wpf.Settings.ViewModels
{
    public class NoteSettingsViewModel : ObservableObject
    {
        IVoiceNoteSettings voiceNoteSettings;
        
        public NoteSettingsViewModel(IVoiceNoteSettings voiceNoteSettings)
        {
            this.voiceNoteSettings = voiceNoteSettings;
        }

        public bool InsertInDoc
        {
            get { return voiceNoteSettings.InsertInDoc; }
            set
            {
                if (voiceNoteSettings.InsertInDoc != value)
                {
                    // Raised only when the new value differs from the stored one.
                    voiceNoteSettings.InsertInDoc = value;
                    RaisePropertyChangedEvent("InsertInDoc");
                }
            }
        }
    }
}
