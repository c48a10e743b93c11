using Jalnetro.AppBar.Wpf.Settings.ViewModels;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// The code-behind class for the Dictionary settings control
    /// </summary>
    public partial class DictionarySettingsControl : SettingsSectionControl
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public DictionarySettingsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Create search terms for settings
        /// </summary>
        public override void CreateSearchTerms()
        {
            // The header label is registered against itself. A search for the section name then
            // finds the section even when no single setting matches.
            SearchTerms.Add(DictionaryHeader, GetSearchTextFromLabel(DictionaryHeader));
            // The combo box is found through its label's text.
            SearchTerms.Add(WebDictionarySourceSettingControl, GetSearchTextFromLabel(WebDictionarySourceSettingLabel));
            SearchTerms.Add(PopupDictionarySettingControl, GetSearchTextFromLabel(PopupDictionarySettingLabel));
        }
    }
}
