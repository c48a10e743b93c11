// Stand-in for the product's vocabulary list (VocabularyList), which turns the words the user has
// highlighted in a document into a word list with their definitions. The highlights are read
// through the product's highlighting engine, which this stand-in cannot reach, so it finds no
// highlighted words and the toolbar reports that none were found.
using System.Collections.Generic;
using Stubs;

namespace VocabularyList
{
    public static class VocabFactory
    {
        public static VocabViewModel CreateVocabViewModelInstance(object settings, object highlighter, object dictionary, object pictureDictionary)
        {
            return new VocabViewModel();
        }
    }

    public class VocabViewModel
    {
        public StandInWindow Window { get; } = new StandInWindow("Vocabulary List");
    }

    public class Vocab
    {
        private static Vocab _instance;

        public static Vocab GetInstance(object settings, object highlighter, object dictionary, object pictureDictionary, object resources)
        {
            return _instance ?? (_instance = new Vocab());
        }

        public bool VocabWindowShown { get; set; }

        /// <summary>The highlighted words found, with their definitions.</summary>
        public List<string> VocabularyDetails { get; private set; }

        public bool DisplayVocabDialog
        {
            get { return VocabularyDetails != null && VocabularyDetails.Count > 0; }
        }

        public void InitialiseProgressWindow()
        {
        }

        public void GetVocabList()
        {
            VocabularyDetails = new List<string>();
        }

        public void CreateVocabList()
        {
        }
    }
}
