// Stand-in for the product's fact finder wizard (FactFinderWizard2), which lets the user add a
// web site to the Fact Finder menu. This one asks for a search site's address parts in a plain
// form under one of the headings it was given, and reports a new entry when the user accepts.
using System.Collections.Generic;
using System.Windows.Forms;
using Stubs;

namespace FactFinderWizard2
{
    public delegate void FactFinderWizardMessageHandler(ref string text);

    public delegate void FactFinderWizardEventHandler();

    public class FactFinderWizard
    {
        private readonly List<string> _headings = new List<string>();
        private readonly Dictionary<string, string> _entry = new Dictionary<string, string>();
        private object _selectedHeading = string.Empty;

        public event FactFinderWizardEventHandler AddNewEntry;
        public event FactFinderWizardMessageHandler Error;
        public event FactFinderWizardMessageHandler ShowMessageBox;

        public void AddTopLevelImage(ref string image, ref string imageValue, ref string imageDescription)
        {
            _headings.Add(imageDescription);
        }

        public void setAdminFolder(ref string folder)
        {
        }

        public void ShowWizard()
        {
            string[] fields = { "Menu text", "Address before the search text", "Address between words", "Address after the search text", "Space character", "Plus character", "Quote character" };
            using (var form = new FieldsForm("Fact Finder Wizard"))
            {
                form.AddField("Heading", "", _headings);
                foreach (string field in fields)
                {
                    form.AddField(field, field == "Space character" ? "+" : "");
                }
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                if (form["Address before the search text"].Trim().Length == 0)
                {
                    string message = "Please enter the web address to search.";
                    ShowMessageBox?.Invoke(ref message);
                    return;
                }
                _selectedHeading = form.SelectedItem("Heading") ?? string.Empty;
                foreach (string field in fields)
                {
                    _entry[field] = form[field];
                }
            }
            AddNewEntry?.Invoke();
        }

        private string Entry(string field)
        {
            return _entry.TryGetValue(field, out string value) ? value : string.Empty;
        }

        /// <summary>The wizard makes GET entries only: the search text goes into the address.</summary>
        public string getType() { return "GET"; }
        public string getTemplate() { return string.Empty; }
        public object getSelectedheading() { return _selectedHeading; }
        public string getMenuText() { return Entry("Menu text"); }
        public string getUrlPre() { return Entry("Address before the search text"); }
        public string getUrlMiddle() { return Entry("Address between words"); }
        public string getUrlPost() { return Entry("Address after the search text"); }
        public string getSpaceChar() { return Entry("Space character"); }
        public string getPlusChar() { return Entry("Plus character"); }
        public string getQuoteChar() { return Entry("Quote character"); }
    }
}
