using System.Windows.Forms;

namespace Jalnetro_Presentation_Services.Common_Dialogs
{
    /// <summary>
    /// The window shown while the toolbar starts.
    /// </summary>
    public class SplashScreen : Form
    {
        public SplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
        }
    }
}
