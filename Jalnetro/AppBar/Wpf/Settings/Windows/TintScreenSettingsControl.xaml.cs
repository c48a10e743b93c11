using CommonControls;
using System.Windows.Controls;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// Interaction logic for TintScreenSettingsControl.xaml
    /// </summary>
    public partial class TintScreenSettingsControl : SettingsSectionControl
    {
        public TintScreenSettingsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registers nothing, so search finds none of the tint or reading light settings.
        /// </summary>
        public override void CreateSearchTerms()
        {
        }

        /// <summary>
        /// Stops the Colour picker popup hanging if open in the setup when the clicks are set to speak
        /// </summary>
        public void CloseColourPickerPopup()
        {
            // Both pickers must be closed, because either popup could be open.
            ScreenMaskTintScreenColourSettingControl.CloseColourPickerPopup();
            ReadingLightColourPicker.CloseColourPickerPopup();
        }
    }
}
