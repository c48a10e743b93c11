// Stand-in for the product's options panels (OptionsPanels), the older option windows for spelling,
// speech, prediction, translation, word cloud, homophones and general toolbar options. The options
// themselves are edited in the application's settings window; each panel here only confirms or
// cancels, reports OK and closing like the real panels, and the spelling panel can speak a word.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace OptionsPanels
{
    public delegate void SpellOptOKEventFired();
    public delegate void SpeechOptOKEventFired();
    public delegate void GenOptOKEventFired();
    public delegate void SpeechOptOpenedEventFired();
    public delegate void ParagraphTranslationOptOKEventFired();
    public delegate void ClosingOptEventFired(object sender, OptionsClosedEventArgs evArgs);
    public delegate void SpeakCustomWordDelegate(object sender, SpeakCustomWordEventArgs evArg);

    public class OptionsClosedEventArgs : EventArgs
    {
        public OptionsClosedEventArgs(bool isGeneralOptions)
        {
            IsGeneralOptions = isGeneralOptions;
        }

        public bool IsGeneralOptions { get; }
    }

    public class SpeakCustomWordEventArgs : EventArgs
    {
        public string _sCustomWord;
    }

    public class Main
    {
        private readonly List<Form> _panels = new List<Form>();

        public event SpellOptOKEventFired SpellOptOKEventHandler;
        public event SpeechOptOKEventFired SpeechOptOKEventHandler;
        public event GenOptOKEventFired GenOptOKEventHandler;
        public event SpeechOptOpenedEventFired SpeechOptOpenedEvent;
        public event ParagraphTranslationOptOKEventFired ParagraphTranslationOptOKEventHandler;
        public event ClosingOptEventFired ClosingOptEventHandler;
        public event SpeakCustomWordDelegate SpellOptSpeakCustomWordEvent;

        public void OpenSpellingOptions()
        {
            Form panel = OpenPanel("Spelling Options", () => SpellOptOKEventHandler?.Invoke(), false);
            var word = new TextBox { Dock = DockStyle.Top };
            var speak = new Button { Text = "Speak word", Dock = DockStyle.Top };
            speak.Click += (sender, e) => SpellOptSpeakCustomWordEvent?.Invoke(this, new SpeakCustomWordEventArgs { _sCustomWord = word.Text });
            panel.Controls.Add(speak);
            panel.Controls.Add(word);
        }

        public void OpenSpeechOptions(object speechManager, bool readTheWeb, bool isVirtualBuild, object locale, bool collectHighlights)
        {
            OpenPanel("Speech Options", () => SpeechOptOKEventHandler?.Invoke(), false);
            SpeechOptOpenedEvent?.Invoke();
        }

        public void OpenGeneralOptions(object appBar, object toolBar)
        {
            OpenPanel("General Options", () => GenOptOKEventHandler?.Invoke(), true);
        }

        public void OpenHomophones(object appBar, object toolBar, string word)
        {
            OpenPanel("Homophones", null, false);
        }

        public void OpenParagraphTranslationOptions(object locale)
        {
            OpenPanel("Translation Options", () => ParagraphTranslationOptOKEventHandler?.Invoke(), false);
        }

        public void OpenPredictionOptions()
        {
            OpenPanel("Prediction Options", null, false);
        }

        public void OpenWordCloudOptions()
        {
            OpenPanel("Word Cloud Options", null, false);
        }

        public void CloseAllOptionsPanels()
        {
            foreach (Form panel in _panels.ToArray())
            {
                panel.Close();
            }
        }

        private Form OpenPanel(string title, Action onOk, bool generalOptions)
        {
            var panel = new Form { Text = title, Size = new Size(320, 160), TopMost = true, StartPosition = FormStartPosition.CenterScreen };
            panel.Controls.Add(new Label { Text = "These options are set in the Settings window.", Dock = DockStyle.Fill });
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
            ok.Click += (sender, e) => { onOk?.Invoke(); panel.Close(); };
            panel.Controls.Add(ok);
            panel.FormClosed += (sender, e) =>
            {
                _panels.Remove(panel);
                ClosingOptEventHandler?.Invoke(this, new OptionsClosedEventArgs(generalOptions));
            };
            _panels.Add(panel);
            panel.Show();
            return panel;
        }
    }
}
