/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// Interaction logic for BasicDialogControl.xaml
    /// </summary>
    public partial class BasicDialogControl : UserControl
    {
        public BasicDialogControl()
        {
            InitializeComponent();
        }
    }
}
