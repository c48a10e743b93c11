/*
 * Registers this settings section's searchable elements, pairing each element with text read from
 * a label so that a search can find either the label or the control beside it.
 */
using System.Windows.Controls;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// Interaction logic for ImageAquistionSettingsControl.xaml
    /// </summary>
    public partial class ImageAquistionSettingsControl : SettingsSectionControl
    {
        public ImageAquistionSettingsControl()
        {
            InitializeComponent();
        }

        public override void CreateSearchTerms()
        {
            SearchTerms.Add(ImageResolutionLabel, GetSearchTextFromLabel(ImageResolutionLabel));
            // include label in search terms in-case combo box fails to draw data-template
            SearchTerms.Add(ImageColourLabel, GetSearchTextFromLabel(ImageColourLabel));
            SearchTerms.Add(HideInterfaceLabel, GetSearchTextFromLabel(HideInterfaceLabel));
            // Each input control is keyed to its matching label's text rather than its own
            // content, so a control and its label share the same search text.
            SearchTerms.Add(ImageResolutionControl, GetSearchTextFromLabel(ImageResolutionLabel));
            SearchTerms.Add(ImageColourControl, GetSearchTextFromLabel(ImageColourLabel));
            SearchTerms.Add(HideInterfaceToggleButton, GetSearchTextFromLabel(HideInterfaceLabel));
        }
    }
}
