/*
 * Forwards the pronunciation add, edit and delete dialog events to the view model held in
 * DataContext. Opening a dialog starts an edit flagged as new or existing; closing it ends that
 * edit with the dialog's boolean result and can keep the dialog open.
 */
using MaterialDesignThemes.Wpf;
using System.Windows.Controls;
using Jalnetro.AppBar.Wpf.Settings.ViewModels;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    public partial class PronunciationsSettingsControl : SettingsSectionControl
    {
        public PronunciationsSettingsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Left empty, so this section adds nothing to SearchTerms.
        /// </summary>
        public override void CreateSearchTerms()
        {
            // no searching required
        }

        private void NewPronunciationDialogOpening(object sender, DialogOpenedEventArgs eventArgs)
        {
            StartEditingPronunciation(true);
        }

        /// <summary>
        /// DataContext must be a PronunciationsSettingsViewModel; any other type makes the cast
        /// throw InvalidCastException.
        /// </summary>
        private void StartEditingPronunciation(bool isNew)
        {
            ((PronunciationsSettingsViewModel)DataContext).PronunciationEditor.StartEditing(isNew);
        }

        private void NewPronunciationDialogClosing(object sender, DialogClosingEventArgs eventArgs)
        {
            FinishEditingPronunciation(eventArgs, isNew: true);
        }

        private void FinishEditingPronunciation(DialogClosingEventArgs eventArgs, bool isNew)
        {
            var viewModel = (PronunciationsSettingsViewModel)DataContext;
            // The closing parameter is passed to FinishEditing as the result; when FinishEditing
            // returns false, Cancel keeps the dialog open so the edit can go on.
            var result = (bool)eventArgs.Parameter;
            if (!viewModel.PronunciationEditor.FinishEditing(result, isNew))
            {
                eventArgs.Cancel();
            }
        }

        private void EditPronunciationDialogClosing(object sender, DialogClosingEventArgs eventArgs)
        {
            FinishEditingPronunciation(eventArgs, isNew: false);
        }

        private void EditPronunciationDialogOpening(object sender, DialogOpenedEventArgs eventArgs)
        {
            StartEditingPronunciation(false);
        }

        private void DeletePronunciationDialogClosing(object sender, DialogClosingEventArgs eventArgs)
        {
            var viewModel = (PronunciationsSettingsViewModel)DataContext;
            var result = (bool)eventArgs.Parameter;
            // Only a true parameter deletes; any other result lets the dialog close without
            // change.
            if (result == true)
            {
                viewModel.DeletePronunciation();
            }
        }
    }
}
