/*
 * Code-behind for a settings section that holds a page colour setting control. CreateSearchTerms
 * adds no entries. CloseColourPickerPopup passes the close request straight on to that control's
 * own colour picker popup.
 */
using CommonControls;
using System.Windows.Controls;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// Interaction logic for ChangePageColourSettingsControl.xaml
    /// </summary>
    public partial class ChangePageColourSettingsControl : SettingsSectionControl
    {
        public ChangePageColourSettingsControl()
        {
            InitializeComponent();
        }

        public override void CreateSearchTerms()
        {
            
        }
        public void CloseColourPickerPopup()
        {
            ScreenMaskChangePageColourColourSettingControl.CloseColourPickerPopup();
        }
    }
}
