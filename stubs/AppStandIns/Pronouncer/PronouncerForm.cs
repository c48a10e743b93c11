// Stand-in for the product's pronunciation tutor window (RW8.PronouncerForm): lists the
// pronunciations it is given (the user's and the network's "say like" words) and finds the one for
// the word typed in.
using System.Drawing;
using System.Windows.Forms;

namespace RW8
{
    public class PronouncerForm : Form
    {
        private readonly TextBox _word = new TextBox { Dock = DockStyle.Top };
        private readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };

        public PronouncerForm(bool isVirtualBuild)
        {
            Text = "Pronunciation Tutor";
            Size = new Size(360, 300);
            _list.Columns.Add("Word", 150);
            _list.Columns.Add("Say like", 150);
            Controls.Add(_list);
            Controls.Add(_word);
            _word.TextChanged += (sender, e) => FindWord();
        }

        public string StartUpText
        {
            get { return _word.Text; }
            set { _word.Text = value; }
        }

        public void AddToPronunciation(string word, string pronunciation)
        {
            _list.Items.Add(new ListViewItem(new[] { word, pronunciation }));
            FindWord();
        }

        private void FindWord()
        {
            foreach (ListViewItem item in _list.Items)
            {
                item.Selected = string.Equals(item.Text, _word.Text.Trim(), System.StringComparison.OrdinalIgnoreCase);
                if (item.Selected)
                {
                    item.EnsureVisible();
                }
            }
        }
    }
}
