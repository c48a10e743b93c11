// Stand-in for the product's text reader window (RW8.TextReaderForm), which shows clipboard or file
// text for the toolbar to read aloud.
using System.Drawing;
using System.Windows.Forms;

namespace RW8
{
    public class TextReaderForm : Form
    {
        private readonly RichTextBox _text = new RichTextBox { Dock = DockStyle.Fill };

        /// <summary>The resources give the window's localised strings; the stand-in has a fixed title.</summary>
        public TextReaderForm(object resources)
        {
            Text = "Text Reader";
            Size = new Size(600, 450);
            Controls.Add(_text);
        }

        public string passedText
        {
            get { return _text.Text; }
            set { _text.Text = value; }
        }

        /// <summary>True when the text is opened for reading rather than for editing.</summary>
        public bool OpenInTextReader
        {
            get { return _text.ReadOnly; }
            set { _text.ReadOnly = value; }
        }
    }
}
