using System.Windows.Controls;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// Interaction logic for PasswordControl.xaml
    /// </summary>
    public partial class PasswordControl : UserControl
    {
        /// <summary>
        /// The XAML content is an empty Grid.
        /// </summary>
        public PasswordControl()
        {
            InitializeComponent();
        }
    }
}
