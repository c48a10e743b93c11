/*
 * Code-behind for a speech settings section. CreateSearchTerms adds the speak-on-hover control to
 * SearchTerms under text from its own label. It adds the two on-click controls under one shared
 * text.
 */
using System.Collections.Generic;
using System.Windows.Controls;


namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// Interaction logic for PredictionSpeechSettingsControl.xaml
    /// </summary>
    public partial class PredictionSpeechSettingsControl : SettingsSectionControl
    {
        public PredictionSpeechSettingsControl()
        {
            InitializeComponent();
        }

        public override void CreateSearchTerms()
        {
            SearchTerms.Add(SpeakOnHoverSettingControl, GetSearchTextFromLabel(SpeakOnHoverSettingLabel));
            // Both click settings get text built from the same two labels, so a term from either
            // label is matched by both controls.
            var clickControls = new List<Label>()
            {
                InsertWordWhenClickedSettingLabel,
                SpeakWordWhenClickedSettingLabel
            };

            SearchTerms.Add(InsertWordWhenClickedSettingControl, GetSearchTextFromLabels(clickControls));
            SearchTerms.Add(SpeakWordWhenClickedSettingControl, GetSearchTextFromLabels(clickControls));
        }
    }
}
