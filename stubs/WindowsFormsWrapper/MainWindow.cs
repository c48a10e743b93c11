// Stand-in for the product's homophones window (WindowsFormsWrapper.MainWindow), opened beside the
// document while the toolbar highlights its homophones. This one is a plain window that opens
// when created and tells the toolbar when it closes.
using System.Drawing;
using System.Windows.Forms;

namespace WindowsFormsWrapper
{
    public class MainWindow : Form
    {
        public MainWindow()
        {
            Text = "Homophones";
            Size = new Size(300, 120);
            TopMost = true;
            Controls.Add(new Label { Text = "The homophones in the document are highlighted.", Dock = DockStyle.Fill });
            Show();
        }
    }
}
