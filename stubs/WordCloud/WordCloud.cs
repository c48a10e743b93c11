// Stand-in for the product's word cloud (WordCloud): shows the most frequent words of a text, each
// sized by how often it occurs, leaving out the administrator's prohibited words. A cloud can be
// saved to and opened from a .twc file, which holds the cloud's text.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace WordCloud
{
    /// <summary>The prohibited words, read from the administrator's WCProhibit.xml.</summary>
    public class WordCloudFilteredWords
    {
        public static WordCloudFilteredWords Instance { get; set; } = new WordCloudFilteredWords();

        /// <summary>
        /// Starts empty, and nothing in this stub reads WCProhibit.xml, so words are left out only
        /// if code fills this list before LoadFilteredWords.
        /// </summary>
        public List<string> FilteredWord { get; set; } = new List<string>();
    }

    public class CreateWordCloud : Form
    {
        private readonly TextBox _text = new TextBox { Multiline = true, Dock = DockStyle.Top, Height = 90, ScrollBars = ScrollBars.Vertical };
        private readonly FlowLayoutPanel _cloud = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
        private HashSet<string> _filtered = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public CreateWordCloud()
        {
            Text = "Word Cloud";
            Size = new Size(600, 450);
            var make = new Button { Text = "Make cloud", Dock = DockStyle.Left };
            var save = new Button { Text = "Save...", Dock = DockStyle.Left };
            var buttons = new Panel { Dock = DockStyle.Top, Height = 28 };
            buttons.Controls.Add(save);
            buttons.Controls.Add(make);
            make.Click += (sender, e) => ShowCloud();
            save.Click += (sender, e) => Save();
            Controls.Add(_cloud);
            Controls.Add(buttons);
            Controls.Add(_text);
        }

        public void LoadFilteredWords()
        {
            _filtered = new HashSet<string>(WordCloudFilteredWords.Instance.FilteredWord, StringComparer.OrdinalIgnoreCase);
        }

        public void EditSelectedText(string text)
        {
            _text.Text = text;
            ShowCloud();
        }

        public void GetWordCloudData(string fileName)
        {
            EditSelectedText(File.ReadAllText(fileName));
            Show();
        }

        private void ShowCloud()
        {
            _cloud.Controls.Clear();
            var counts = Regex.Matches(_text.Text, @"[\p{L}\p{N}']+").Cast<Match>()
                .Select(m => m.Value.ToLower())
                .Where(w => !_filtered.Contains(w))
                .GroupBy(w => w)
                .OrderByDescending(g => g.Count())
                .Take(60)
                .ToList();
            if (counts.Count == 0)
            {
                return;
            }
            int most = counts[0].Count();
            foreach (var word in counts.OrderBy(g => g.Key))
            {
                _cloud.Controls.Add(new Label { Text = word.Key, AutoSize = true, Font = new Font(Font.FontFamily, 9f + 27f * word.Count() / most) });
            }
        }

        private void Save()
        {
            using (var dialog = new SaveFileDialog { Filter = "Jalnetro word cloud (*.twc)|*.twc" })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    File.WriteAllText(dialog.FileName, _text.Text);
                }
            }
        }
    }
}
