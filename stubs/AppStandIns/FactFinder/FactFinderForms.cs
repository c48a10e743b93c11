// Stand-ins for the fact finder's two small windows of the larger product: the manual text entry
// (type the text to look up) and the fact finder options (from which the wizard that adds a web
// site is started).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RW8
{
    public class FactFinderTextEntryForm : Form
    {
        public delegate void RunFactFind(string text, bool usingWebDefinitions);

        public event RunFactFind RunFactFinder;

        public TextBox txtText = new TextBox { Dock = DockStyle.Top };
        public Button btnChange = new Button { Text = "Web Dictionary", Dock = DockStyle.Right, Width = 110 };

        public FactFinderTextEntryForm()
        {
            Text = "Fact Finder";
            Size = new Size(360, 110);
            TopMost = true;
            var btnFind = new Button { Text = "Find", Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(btnFind);
            buttons.Controls.Add(btnChange);
            Controls.Add(buttons);
            Controls.Add(txtText);
            AcceptButton = btnFind;
            btnFind.Click += (sender, e) => Find(false);
            btnChange.Click += (sender, e) => Find(true);
        }

        private void Find(bool usingWebDefinitions)
        {
            if (txtText.Text.Trim().Length == 0)
            {
                return;
            }
            RunFactFinder?.Invoke(txtText.Text.Trim(), usingWebDefinitions);
            Close();
        }
    }

    public class FactFinderOptionsForm : Form
    {
        public event Action RunFactFinderWizard;

        public FactFinderOptionsForm()
        {
            Text = "Fact Finder Options";
            Size = new Size(300, 100);
            var btnAdd = new Button { Text = "Add a web site...", Dock = DockStyle.Fill };
            btnAdd.Click += (sender, e) => RunFactFinderWizard?.Invoke();
            Controls.Add(btnAdd);
        }
    }
}
