// Stand-in for the product's speech input (dictation) window, TalkAndType: it takes dictation with
// the Windows speech recogniser (System.Speech), shows what it hears, and has the toolbar read each
// recognised phrase back. Without a recogniser it says so and takes nothing.
using System;
using System.Speech.Recognition;
using System.Windows.Forms;

namespace TalkAndType
{
    /// <summary>
    /// Speaks a word for a window of the toolbar, through the toolbar's speech.
    /// </summary>
    public interface ISpeechListener
    {
        void SpeakWord(string word);
    }

    public class SpeechInputForm : Form
    {
        private readonly TextBox _text = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };
        private readonly SpeechRecognitionEngine _engine;

        public SpeechInputForm(ISpeechListener listener)
        {
            Text = "Speech Input";
            Width = 400;
            Height = 200;
            Controls.Add(_text);
            try
            {
                _engine = new SpeechRecognitionEngine();
                _engine.LoadGrammar(new DictationGrammar());
                _engine.SetInputToDefaultAudioDevice();
                _engine.SpeechRecognized += (sender, e) =>
                {
                    _text.AppendText(e.Result.Text + " ");
                    listener.SpeakWord(e.Result.Text);
                };
                _engine.RecognizeAsync(RecognizeMode.Multiple);
            }
            catch (Exception ex)
            {
                _text.Text = "Speech recognition is not available: " + ex.Message;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _engine?.Dispose();
            base.OnFormClosed(e);
        }
    }
}
