/*
 * Exposes the voice speed stored in IVoiceSettings and drives a speed window. VoiceSpeed reads and
 * writes the settings directly, and a change notification is forwarded only when the settings
 * report that same property name. Each VoiceSpeedChanged event from the changer makes the window
 * visible, then pulses StartFade from false to true, raising FadeStarted in between.
 */
using RW8;
using System;
using System.ComponentModel;
using System.Windows;

namespace Jalnetro.ReadAndWrite.UI
{
    public class VoiceSpeedViewModel : ObservableObject
    {
        private IVoiceSettings voiceSettings;
        private IVoiceSpeedChanger voiceSpeedChanger;
        /// <summary>
        /// Starts collapsed; this class only ever sets it to Visible.
        /// </summary>
        private Visibility windowVisibility = Visibility.Collapsed;
        private bool startFade;

        public event EventHandler FadeStarted;

        public VoiceSpeedViewModel(IVoiceSettings voiceSettings, IVoiceSpeedChanger voiceSpeedChanger)
        {
            this.voiceSettings = voiceSettings;
            // These subscriptions let the settings and changer objects hold this view model for as
            // long as they live.
            this.voiceSettings.PropertyChanged += VoiceSettings_PropertyChanged;

            this.voiceSpeedChanger = voiceSpeedChanger;
            this.voiceSpeedChanger.VoiceSpeedChanged += VoiceSpeedChanger_VoiceSpeedChanged;
        }

        private void VoiceSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Relies on the settings object using the same property name; changes to any other
            // setting are ignored.
            if (e.PropertyName == nameof(VoiceSpeed))
            {
                RaisePropertyChangedEvent(e.PropertyName);
            }
        }

        private void VoiceSpeedChanger_VoiceSpeedChanged(object sender, EventArgs e)
        {
            WindowVisibility = Visibility.Visible;

            // Setting false first makes the later true a real change each time, so listeners on
            // StartFade see a new rise to true even for repeated speed changes.
            StartFade = false;

            FadeStarted?.Invoke(this, new EventArgs());

            StartFade = true;
        }

        public int VoiceSpeed
        {
            get
            {
                return this.voiceSettings.VoiceSpeed;
            }
            set
            {
                this.voiceSettings.VoiceSpeed = value;
            }
        }

        public bool StartFade
        {
            get
            {
                return startFade;
            }

            private set
            {
                startFade = value;
                RaisePropertyChangedEvent(nameof(StartFade));
            }
        }

        public Visibility WindowVisibility
        {
            get
            {
                return this.windowVisibility;
            }

            private set
            {
                this.windowVisibility = value;
                RaisePropertyChangedEvent(nameof(WindowVisibility));
            }
        }
    }
}
