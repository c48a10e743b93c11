// Stand-in for the product's summariser (RW8.StudyAutoSumm). The user pastes the text to summarise;
// the summary keeps the sentences whose words occur most often in the whole text, in their order.
using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace RW8
{
    public class StudyAutoSumm : Form
    {
        private readonly TextBox _source = new TextBox { Multiline = true, Dock = DockStyle.Top, Height = 150, ScrollBars = ScrollBars.Vertical };
        private readonly TextBox _summary = new TextBox { Multiline = true, Dock = DockStyle.Fill, ReadOnly = true, ScrollBars = ScrollBars.Vertical };

        public StudyAutoSumm()
        {
            Text = "Summary";
            Size = new Size(520, 420);
            var summarise = new Button { Text = "Summarize", Dock = DockStyle.Top };
            summarise.Click += (sender, e) => _summary.Text = Summarise(_source.Text);
            Controls.Add(_summary);
            Controls.Add(summarise);
            Controls.Add(_source);
        }

        private static string Summarise(string text)
        {
            string[] sentences = Regex.Split(text.Trim(), @"(?<=[.!?])\s+").Where(s => s.Length > 0).ToArray();
            var frequency = Regex.Matches(text.ToLower(), @"\p{L}+").Cast<Match>().GroupBy(m => m.Value).ToDictionary(g => g.Key, g => g.Count());
            Func<string, double> score = s =>
            {
                var words = Regex.Matches(s.ToLower(), @"\p{L}+").Cast<Match>().ToList();
                return words.Count == 0 ? 0 : words.Sum(w => frequency[w.Value]) / (double)words.Count;
            };
            int keep = Math.Max(1, sentences.Length / 3);
            var best = sentences.Select((s, i) => new { s, i }).OrderByDescending(x => score(x.s)).Take(keep).OrderBy(x => x.i);
            return string.Join(Environment.NewLine, best.Select(x => x.s));
        }
    }
}
