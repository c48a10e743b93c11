// Stand-in for the product's voice note (VoiceNote): records a spoken note from the microphone with
// the Windows multimedia recorder, plays it back and saves it as a WAVE file.
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Stubs;

namespace VoiceNote
{
    public static class VoiceNoteFactory
    {
        /// <summary>The speech manager is the toolbar's text-to-speech component; voice notes do not speak.</summary>
        public static VoiceNoteViewModel CreateVoiceNoteViewModelInstance(object settings, object speechManager = null)
        {
            // Both arguments are ignored in this stub; each call builds a new view model with its
            // own window.
            return new VoiceNoteViewModel();
        }
    }

    public class VoiceNoteViewModel
    {
        [DllImport("winmm.dll", CharSet = CharSet.Unicode)]
        private static extern int mciSendString(string command, StringBuilder returnValue, int returnLength, System.IntPtr callback);

        private bool _open;

        public VoiceNoteViewModel()
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(MakeButton("Record", Record));
            panel.Children.Add(MakeButton("Stop", () => Send("stop note")));
            panel.Children.Add(MakeButton("Play", () => Send("play note from 0")));
            panel.Children.Add(MakeButton("Save...", Save));
            Window = new StandInWindow("Voice Note") { Content = panel, SizeToContent = SizeToContent.WidthAndHeight };
            Window.Closing += (sender, e) => Close();
        }

        public StandInWindow Window { get; }

        private static Button MakeButton(string text, System.Action click)
        {
            var button = new Button { Content = text, Margin = new Thickness(2) };
            button.Click += (sender, e) => click();
            return button;
        }

        private static void Send(string command)
        {
            mciSendString(command, null, 0, System.IntPtr.Zero);
        }

        private void Record()
        {
            Close();
            Send("open new type waveaudio alias note");
            _open = true;
            Send("record note");
        }

        private void Save()
        {
            var dialog = new SaveFileDialog { Filter = "Sound files (*.wav)|*.wav" };
            if (_open && dialog.ShowDialog() == true)
            {
                Send("stop note");
                Send("save note \"" + dialog.FileName + "\"");
            }
        }

        private void Close()
        {
            if (_open)
            {
                Send("close note");
                _open = false;
            }
        }
    }
}
