// Stand-in for the product's DAISY talking-book reader (Daisy). This one opens a book the user
// picks, either a single text or HTML file or a folder of them, and shows it a page (file) at a
// time; the toolbar reads the page aloud. Protected books are not supported, so it has no player.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Daisy
{
    public delegate void DaisyEventHandler();

    public class DaisyDriver
    {
        private string[] _pages = new string[0];
        private int _page;

        public event DaisyEventHandler LastPageReached;
        public event DaisyEventHandler PageChanged;
        public event DaisyEventHandler FirstPageReached;
        public event DaisyEventHandler Exiting;

        public DaisyMainDialog MainDlg { get; private set; }

        public void RunDaisyReader(string locale)
        {
            using (var open = new OpenFileDialog { Title = "Open a book", Filter = "Books (*.htm;*.html;*.xml;*.txt)|*.htm;*.html;*.xml;*.txt" })
            {
                if (open.ShowDialog() != DialogResult.OK)
                {
                    Exiting?.Invoke();
                    return;
                }
                // The pages of a book are the files of its kind in its folder, in name order.
                _pages = Directory.GetFiles(Path.GetDirectoryName(open.FileName), "*" + Path.GetExtension(open.FileName)).OrderBy(f => f).ToArray();
                _page = Array.IndexOf(_pages, open.FileName);
            }
            MainDlg = new DaisyMainDialog();
            MainDlg.FormClosed += (sender, e) => { MainDlg = null; Exiting?.Invoke(); };
            ShowPage();
            MainDlg.Show();
        }

        public void MoveNextPage()
        {
            if (_page >= _pages.Length - 1)
            {
                LastPageReached?.Invoke();
                return;
            }
            _page++;
            ShowPage();
            PageChanged?.Invoke();
        }

        public void MovePreviousPage()
        {
            if (_page <= 0)
            {
                FirstPageReached?.Invoke();
                return;
            }
            _page--;
            ShowPage();
            PageChanged?.Invoke();
        }

        private void ShowPage()
        {
            if (MainDlg == null)
            {
                return;
            }
            string text = File.ReadAllText(_pages[_page]);
            if (!_pages[_page].EndsWith(".txt", StringComparison.OrdinalIgnoreCase))
            {
                text = System.Net.WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", string.Empty));
            }
            MainDlg.Text = Path.GetFileName(_pages[_page]);
            MainDlg.Page.Text = text.Trim();
        }
    }

    public class DaisyMainDialog : Form
    {
        public DaisyMainDialog()
        {
            Size = new System.Drawing.Size(600, 500);
            Controls.Add(Page);
        }

        public RichTextBox Page { get; } = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true };

        /// <summary>True for a protected (audio) book; only plain books open here.</summary>
        public bool ProtectedBook
        {
            get { return false; }
        }

        public DaisyPlayer DPlayer
        {
            get { return null; }
        }
    }

    /// <summary>The audio player of a protected book.</summary>
    public class DaisyPlayer
    {
        public void Pause() { }
        public void Stop() { }
        public void Rewind(int seconds) { }
        public void FastForward(int seconds) { }
    }
}
