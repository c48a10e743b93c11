/*
 * Settings section for the prediction window that maps each setting control to the search text of
 * its label; its word bank button passes the request to the application's main view model, which
 * opens the word banks window.
 */
using Jalnetro.AppBar.Wpf.Settings.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// The code-behind class for the Prediction windows settings control
    /// </summary>
    public partial class PredictionWindowSettingsControl : SettingsSectionControl
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public PredictionWindowSettingsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Create search terms for settings
        /// </summary>
        public override void CreateSearchTerms()
        {
            SearchTerms.Add(PredictOneWordAheadSettingControl, GetSearchTextFromLabel(OneWordAheadSettingsLabel));
            SearchTerms.Add(InsertSpaceAfterSettingControl, GetSearchTextFromLabel(InsertSpaceAfterSettingsLabel));
            SearchTerms.Add(UseSpellingForPredictionsSettingControl, GetSearchTextFromLabel(UseSpellingForPredictionsSettingsLabel));
            SearchTerms.Add(AutoAdjustHeightSettingControl, GetSearchTextFromLabel(AutoAdjustHeightSettingsLabel));
            SearchTerms.Add(FollowCursorSettingControl, GetSearchTextFromLabel(FollowCursorSettingsLabel));
            // Unlike the other entries, the word bank entry takes its search text from the button
            // itself rather than from a label.
            SearchTerms.Add(WordBankButton, GetSearchTextFromButton(WordBankButton));
        }

        private void WordBanksButton_Click(object sender, RoutedEventArgs e)
        {
            // The main window's DataContext must be an RWAppBarViewModel; any other type throws
            // InvalidCastException here.
            RWAppBarViewModel viewModel = (RWAppBarViewModel)System.Windows.Application.Current.MainWindow.DataContext;

            viewModel.RequestOpenWordBanksWindow();
        }
    }
}
