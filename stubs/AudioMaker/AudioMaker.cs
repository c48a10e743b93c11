// Stand-in for the product's audio maker (AudioMaker), which turns text into a sound file. This
// one saves the text as a WAVE file spoken with the system's default voice.
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Stubs;

namespace AudioMaker
{
    public static class AudioMakerFactory
    {
        /// <summary>The speech manager is the toolbar's text-to-speech component; the stand-in uses the system voice.</summary>
        public static AudioMakerViewModel CreateAudioMakerViewModelInstance(object settings, object speechManager = null)
        {
            return new AudioMakerViewModel();
        }
    }

    public class AudioMakerViewModel
    {
        private readonly TextBox _text = new TextBox { AcceptsReturn = true, TextWrapping = TextWrapping.Wrap, Height = 120 };

        public AudioMakerViewModel()
        {
            var save = new Button { Content = "Save as audio..." };
            save.Click += (sender, e) => Save();
            var panel = new StackPanel();
            panel.Children.Add(_text);
            panel.Children.Add(save);
            Window = new StandInWindow("Audio Maker") { Content = panel, SizeToContent = SizeToContent.Height };
        }

        public string AudioText
        {
            get { return _text.Text; }
            set { _text.Text = value; }
        }

        public StandInWindow Window { get; }

        private void Save()
        {
            var dialog = new SaveFileDialog { Filter = "Sound files (*.wav)|*.wav" };
            if (dialog.ShowDialog() != true || string.IsNullOrWhiteSpace(AudioText))
            {
                return;
            }
            using (var synthesizer = new SpeechSynthesizer())
            {
                synthesizer.SetOutputToWaveFile(dialog.FileName);
                synthesizer.Speak(AudioText);
            }
        }
    }
}
