using System.Collections.ObjectModel;
using Jalnetro.ReadAndWrite.UI;

namespace Jalnetro.AppBar.Wpf.Settings.ViewModels
{
    /// <summary>
    /// The user's pronunciations: the list, the selected one, and the editor the add and edit
    /// dialogs use.
    /// </summary>
    public class PronunciationsSettingsViewModel : ObservableObject
    {
        private PronunciationItem selectedPronunciation;

        public PronunciationsSettingsViewModel(ObservableCollection<PronunciationItem> pronunciations)
        {
            Pronunciations = pronunciations;
            PronunciationEditor = new PronunciationEditor(this);
        }

        public ObservableCollection<PronunciationItem> Pronunciations { get; }

        public PronunciationItem SelectedPronunciation
        {
            get { return selectedPronunciation; }
            set
            {
                selectedPronunciation = value;
                RaisePropertyChangedEvent("SelectedPronunciation");
            }
        }

        public PronunciationEditor PronunciationEditor { get; }

        public void DeletePronunciation()
        {
            if (SelectedPronunciation != null)
            {
                Pronunciations.Remove(SelectedPronunciation);
            }
        }
    }

    /// <summary>
    /// The word and pronunciation being added or edited.
    /// </summary>
    public class PronunciationEditor : ObservableObject
    {
        private readonly PronunciationsSettingsViewModel owner;
        private string originalWord = string.Empty;
        private string pronunciation = string.Empty;

        public PronunciationEditor(PronunciationsSettingsViewModel owner)
        {
            this.owner = owner;
        }

        public string OriginalWord
        {
            get { return originalWord; }
            set
            {
                originalWord = value;
                RaisePropertyChangedEvent("OriginalWord");
            }
        }

        public string Pronunciation
        {
            get { return pronunciation; }
            set
            {
                pronunciation = value;
                RaisePropertyChangedEvent("Pronunciation");
            }
        }

        /// <summary>
        /// A new entry starts empty; an edit starts from the selected pronunciation.
        /// </summary>
        public void StartEditing(bool isNew)
        {
            var selected = owner.SelectedPronunciation;
            OriginalWord = isNew || selected == null ? string.Empty : selected.OriginalWord;
            Pronunciation = isNew || selected == null ? string.Empty : selected.Pronunciation;
        }

        /// <summary>
        /// Stores the entry when the dialog was confirmed. False (the dialog stays open) when a
        /// confirmed entry has no word or no pronunciation.
        /// </summary>
        public bool FinishEditing(bool result, bool isNew)
        {
            if (!result)
            {
                return true;
            }
            if (string.IsNullOrWhiteSpace(OriginalWord) || string.IsNullOrWhiteSpace(Pronunciation))
            {
                return false;
            }

            var item = new PronunciationItem { OriginalWord = OriginalWord.Trim(), Pronunciation = Pronunciation.Trim() };
            var index = owner.Pronunciations.IndexOf(owner.SelectedPronunciation);
            if (isNew || index < 0)
            {
                owner.Pronunciations.Add(item);
            }
            else
            {
                owner.Pronunciations[index] = item;
            }
            owner.SelectedPronunciation = item;
            return true;
        }
    }
}
