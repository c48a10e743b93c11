/*
 * Code-behind for a settings section that holds a typing line tint colour setting.
 * CreateSearchTerms adds no entries. CloseColourPickerPopup passes the close request on to that
 * control's colour picker popup.
 */
using CommonControls;
using System.Windows.Controls;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// Interaction logic for TintTypingLineSettingsControl.xaml
    /// </summary>
    public partial class TintTypingLineSettingsControl : SettingsSectionControl
    {
        public TintTypingLineSettingsControl()
        {
            InitializeComponent();
        }

        public override void CreateSearchTerms()
        {
            
        }

        public void CloseColourPickerPopup()
        {
            ScreenMaskTintTypingLineColourSettingControl.CloseColourPickerPopup();
        }
    }
}
