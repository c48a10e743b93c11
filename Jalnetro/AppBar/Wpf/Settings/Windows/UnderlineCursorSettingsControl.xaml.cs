/*
 * Code-behind for a settings section that holds an underline cursor colour setting.
 * CreateSearchTerms adds no entries. CloseColourPickerPopup passes the close request on to that
 * control's colour picker popup.
 */
using CommonControls;
using System.Windows.Controls;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// Interaction logic for UnderlineCursorSettingsControl.xaml
    /// </summary>
    public partial class UnderlineCursorSettingsControl : SettingsSectionControl
    {
        public UnderlineCursorSettingsControl()
        {
            InitializeComponent();
        }

        public override void CreateSearchTerms()
        {
            
        }

        public void CloseColourPickerPopup()
        {
            ScreenMaskUnderLineCursorColourSettingControl.CloseColourPickerPopup();
        }
    }
}
