/*
 * Code-behind for a settings section with two settings: spell check for each word, and auto learn
 * while typing. CreateSearchTerms adds each setting control to SearchTerms, paired with search
 * text taken from that setting's own label.
 */
namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// Interaction logic for PredictionLearningSettingsControl.xaml
    /// </summary>
    public partial class PredictionLearningSettingsControl : SettingsSectionControl
    {
        public PredictionLearningSettingsControl()
        {
            InitializeComponent();
        }

        public override void CreateSearchTerms()
        {
            SearchTerms.Add(SpellCheckEachWordSettingControl, GetSearchTextFromLabel(SpellCheckEachWordSettingLabel));
            SearchTerms.Add(AutoLearnAsITypeSettingControl, GetSearchTextFromLabel(AutoLearnAsITypeSettingLabel));
        }
    }
}
