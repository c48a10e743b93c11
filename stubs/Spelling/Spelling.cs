// Stand-in for the product's spell checker (SpellInterface.SpellingMain), its spelling window
// (SpellingPresentation), the spell-as-you-type dialog (SpellPresentation) and the spell-aloud window.
// It has no word lists: it reports every word as correct and suggests nothing.
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Speech.Objects;
using Stubs;

namespace SpellInterface
{
    public class SpellingMain : IDisposable
    {
        /// <summary>
        /// Suggestions for a misspelt word.
        /// </summary>
        public struct SPELL_SUGGESTIONS
        {
            public ArrayList _SuggestedWord;
        }

        private static SpellingMain _instance;

        private SpellingMain()
        {
        }

        public static SpellingMain GetInstance(object settings)
        {
            return _instance ?? (_instance = new SpellingMain());
        }

        public object StorageProperty { get; set; }

        public bool IsWordCorrect(string word)
        {
            return true;
        }

        public SPELL_SUGGESTIONS CheckWordForSuggest(string word)
        {
            return new SPELL_SUGGESTIONS { _SuggestedWord = new ArrayList() };
        }

        public void LoadSpellEngineSoundexSettingsOnly()
        {
        }

        public void ReloadSpellingEngineSettings()
        {
        }

        public void Dispose()
        {
            _instance = null;
        }
    }
}

namespace SpellingPresentation
{
    public static class SpellingFactory
    {
        public static SpellingViewModel CreateSpellingViewModelInstance(object spellingListener)
        {
            return new SpellingViewModel();
        }
    }

    /// <summary>
    /// The spelling window. With no word lists it finds no spelling errors to show.
    /// </summary>
    public class SpellingViewModel
    {
        public StandInWindow Window { get; } = new StandInWindow("Spelling");

        public bool IsSpellingEnabled { get; set; } = true;

        public bool InitialiseSpelling()
        {
            return true;
        }

        /// <summary>
        /// Shows the word to check; there are no suggestions for it.
        /// </summary>
        public bool InitialiseSpellingForSpecificWord(string word, int position, string sentence, bool trailingSpace)
        {
            Window.Content = word;
            return true;
        }
    }
}

namespace SpellPresentation
{
    public class SpellWordEventArgs : EventArgs
    {
        public string Word;
    }

    public delegate void SpellWordEventHandler(object sender, SpellWordEventArgs e);
    public delegate void SpellLogPostHandler(string context, string errorWord, string replacement, string errorType, string date);

    /// <summary>
    /// The dialog offered for a misspelt word while typing. The checker finds no misspelt words,
    /// so it is never opened.
    /// </summary>
    public class SpellDialog : Form
    {
        public event SpellWordEventHandler SpellWord;
        public event SpellLogPostHandler SpellLogPost;

        public bool OpenSpellDialog(string word, int position, string sentence, bool spellAsIType, bool trailingSpace)
        {
            return false;
        }
    }
}

namespace RW8
{
    /// <summary>
    /// Spells a word aloud, letter by letter.
    /// </summary>
    public class SpellAloudForm : Form
    {
        private readonly SpeechManager _speechManager = new SpeechManager();

        public SpellAloudForm()
        {
            Text = "Spell aloud";
        }

        public void SpellItAloud(string word)
        {
            Text = word;
            if (!string.IsNullOrEmpty(word))
                _speechManager.SpeechText(string.Join(", ", word.Trim().Select(c => c.ToString())), new ArrayList(), false);
        }
    }
}
