using System;
using System.Drawing;
using System.Windows.Forms;

namespace Jalnetro_Presentation_Services.Common_Dialogs
{
    /// <summary>
    /// A progress bar for a long task.
    /// </summary>
    public class ProgressDialog : Form
    {
        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Fill };

        public ProgressDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            ClientSize = new Size(360, 40);
            Padding = new Padding(10);
            Controls.Add(progressBar);
        }

        public int ProgressMaximum { get; set; }

        public int ProgressValue
        {
            get { return progressBar.Value; }
            set { progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(value, progressBar.Maximum)); }
        }

        /// <summary>
        /// Starts the bar at nought with the ProgressMaximum set.
        /// </summary>
        public void Initialise()
        {
            progressBar.Maximum = ProgressMaximum;
            progressBar.Value = 0;
        }
    }
}
