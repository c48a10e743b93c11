/*
 * Binds voice settings to the speech engine list. It listens for the settings' CurrentVoice change
 * and for the hook listener's component change; on the latter it takes the listener's new speech
 * manager and re-raises Voices and CurrentVoice on the UI thread. Voices asks the current manager
 * for engine names on every read. A speed change made while speech is in progress is written
 * between a pause and a resume.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using RW8;
using Jalnetro.ReadAndWrite.UI;
using Jalnetro.ReadAndWrite.UI.Commands;

namespace Jalnetro.AppBar.Wpf.Settings.ViewModels
{
	public class VoiceSettingsViewModel : ObservableObject
	{
		RW8.IVoiceSettings voiceSettings;
		Speech.Objects.ISpeechHookListener speechHookListener;
		Speech.Objects.ISpeechManager speechManager;

		public VoiceSettingsViewModel(RW8.IVoiceSettings voiceSettings, Speech.Objects.ISpeechHookListener speechHookListener)
		{
			this.voiceSettings = voiceSettings;
			this.speechHookListener = speechHookListener;
			// Cached here and replaced whenever the listener reports a new speech component.
			this.speechManager = speechHookListener.SpeechManager;
			this.voiceSettings.PropertyChanged += VoiceSettings_PropertyChanged;

			this.speechHookListener.SpeechComponentChanged += SpeechHookListener_SpeechComponentChanged;

			RefreshVoices();
		}

		private void VoiceSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "CurrentVoice")
			{
				// Only CurrentVoice is forwarded; other settings changes are not re-raised here.
				RaisePropertyChangedEvent(e.PropertyName);
			}
		}

		private void SpeechHookListener_SpeechComponentChanged(object sender, EventArgs e)
		{
			this.speechManager = this.speechHookListener.SpeechManager;
			RefreshVoices();
		}

		public IEnumerable<string> Voices
		{
			get
			{
				// A fresh query on each read; CurrentVoice may read it up to three times.
				return (string[])speechManager.GetEngineNames().ToArray(typeof(string));
			}
		}

		public string CurrentVoice
		{
			get
			{
				// Falls back to the first engine when the saved voice is not installed, and to
				// empty when there are no engines; the saved setting itself is left unchanged.
				if (this.Voices.Count() > 0)
				{
					var savedVoice = voiceSettings.CurrentVoice;

					if (Voices.Contains(savedVoice))
					{
						return savedVoice;
					}
					else
					{
						return Voices.ElementAt(0);
					}
				}
				else
				{
					return "";
				}
			}
			set
			{
				if (voiceSettings.CurrentVoice != value)
				{
					voiceSettings.CurrentVoice = value;
					RaisePropertyChangedEvent("CurrentVoice");
				}
			}
		}

		public int VoiceSpeed
		{
			get
			{
				return voiceSettings.VoiceSpeed;
			}
			set
			{
				// Matched against the exact string "InProgress"; any other state writes without
				// pausing.
				if (speechManager.CurrentSpeech() == "InProgress")
				{
					speechManager.Pause();
					voiceSettings.VoiceSpeed = value;
					speechManager.Resume();
				}
				else
				{
					voiceSettings.VoiceSpeed = value;
				}
				// Raised on every set, even when the speed is unchanged.
				RaisePropertyChangedEvent("VoiceSpeed");
			}
		}

		public bool UseVoiceSpeedHotKey
		{
			get
			{
				return voiceSettings.UseVoiceSpeedHotKey;
			}
			set
			{
				if (voiceSettings.UseVoiceSpeedHotKey != value)
				{
					voiceSettings.UseVoiceSpeedHotKey = value;
					RaisePropertyChangedEvent("UseVoiceSpeedHotKey");
				}
			}
		}

		public int WordPause
		{
			get
			{
				return voiceSettings.WordPause;
			}
			set
			{
				if (voiceSettings.WordPause != value)
				{
					voiceSettings.WordPause = value;
					RaisePropertyChangedEvent("WordPause");
				}
			}
		}

		public int VoicePitch
		{
			get
			{
				return voiceSettings.VoicePitch;
			}
			set
			{
				if (voiceSettings.VoicePitch != value)
				{
					voiceSettings.VoicePitch = value;
					RaisePropertyChangedEvent("VoicePitch");
				}
			}
		}

		public const string TextToSpeak = "This is your new voice.  Is it ok";

		public string TestVoiceText
		{
			get
			{
				return TextToSpeak;
			}
		}

		public ICommand TestVoiceCommand
		{
			get
			{
				// A new command instance is created on each read.
				return new SpeakTextCommand();
			}
		}

		internal void RefreshVoices()
		{
			// On the UI thread the events are raised directly; otherwise Invoke blocks the caller
			// until they have been raised there.
			if (System.Windows.Application.Current.Dispatcher.CheckAccess())
			{
				RaisePropertyChangedEvent("Voices");
				RaisePropertyChangedEvent("CurrentVoice");
			}
			else
			{
				System.Windows.Application.Current.Dispatcher.Invoke(() =>
				{
					RaisePropertyChangedEvent("Voices");
					RaisePropertyChangedEvent("CurrentVoice");
				});
			}
		}
	}
}
