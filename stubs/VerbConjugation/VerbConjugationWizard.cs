// Stand-in for the product's verb checker (VerbConjugation), which shows the conjugation tables of
// a verb from its verb database. No verb database is installed with this stand-in, so it shows the
// verb it was given and says that no tables are available.
using System.Drawing;
using System.Windows.Forms;

namespace VerbConjugation
{
    public class VerbConjugationWizard : Form
    {
        private readonly TextBox _verb = new TextBox { Dock = DockStyle.Top };

        public VerbConjugationWizard()
        {
            Text = "Verb Checker";
            Size = new Size(360, 140);
            Controls.Add(new Label { Text = "No verb tables are installed.", Dock = DockStyle.Fill });
            Controls.Add(_verb);
        }

        public string StartUpText
        {
            get { return _verb.Text; }
            set { _verb.Text = value; }
        }

        /// <summary>The dictionary the verb checker looks words up in.</summary>
        public object DicToUse { get; set; }

        public int Locale { get; set; }

        public bool ESLBuild { get; set; }
    }
}
