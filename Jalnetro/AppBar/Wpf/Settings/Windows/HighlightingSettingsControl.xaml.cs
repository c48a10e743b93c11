/*
 * Settings section for highlighting that fills the inherited SearchTerms collection, mapping each
 * highlighting label and control to the search text taken from the matching label.
 */
using Jalnetro.AppBar.Wpf.Settings.ViewModels;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// The code-behind class for the Highlighting settings control
    /// </summary>
    public partial class HighlightingSettingsControl : SettingsSectionControl
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public HighlightingSettingsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Create search terms for setting
        /// </summary>
        public override void CreateSearchTerms()
        {
            SearchTerms.Add(HighlightingMethodControl, GetSearchTextFromLabel(HighlightingMethodLabel));
            SearchTerms.Add(HighlightingColoursControl, GetSearchTextFromLabel(HighlightingColoursLabel));
            // The font labels and their controls are registered under the same label text, so one
            // query finds either element.
            SearchTerms.Add(TextReaderOneWordDisplayFontLabel, GetSearchTextFromLabel(TextReaderOneWordDisplayFontLabel));
            SearchTerms.Add(TextReaderOneWordDisplayFontSizeLabel, GetSearchTextFromLabel(TextReaderOneWordDisplayFontSizeLabel));
            
            SearchTerms.Add(TextReaderOneWordDisplayFontControl, GetSearchTextFromLabel(TextReaderOneWordDisplayFontLabel));
            SearchTerms.Add(TextReaderOneWordDisplayFontSizeControl, GetSearchTextFromLabel(TextReaderOneWordDisplayFontSizeLabel));

            // The method label becomes a key as well as its control, and both map to the same
            // text.
            SearchTerms.Add(HighlightingMethodLabel, GetSearchTextFromLabel(HighlightingMethodLabel));
        }
    }
}
