using System.Windows.Forms;

namespace Jalnetro_Presentation_Services.Common_Dialogs
{
    /// <summary>
    /// A question with Yes and No buttons; ShowDialog returns the answer.
    /// </summary>
    public class MessageBoxYesNo : MessageBoxDialog
    {
        public MessageBoxYesNo()
            : base(DialogResult.Yes, DialogResult.No)
        {
        }
    }
}
