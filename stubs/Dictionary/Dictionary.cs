// Stand-in for the product's dictionaries (Dictionary_Application_Layer, Dictionary_Presentation_Layer)
// and its picture database (ImageDictionaryDomainLayer). It holds no entries or pictures: a search
// shows the word searched for and finds nothing.
using System;
using System.Collections.Generic;
using System.Drawing;
using Dictionary_Application_Layer;
using Stubs;

namespace Dictionary_Application_Layer
{
    public class Dictionary : IDisposable
    {
        public enum AvailableSearchModes { Full, Children, Simple, BasicMode, AdvancedMode }

        public Dictionary(string customCachePath, string dictionaryPath)
        {
        }

        public AvailableSearchModes CurrentMode { get; set; }

        public void Dispose()
        {
        }
    }

    public class PictureDictionary
    {
    }
}

namespace Dictionary_Presentation_Layer
{
    public delegate void RunFactFind(string text, bool usingWebDefinitions);
    public delegate void ReplaceTextHandler(string text);

    /// <summary>
    /// What the picture dictionary asks of the toolbar.
    /// </summary>
    public interface IPictureDictionaryListener
    {
    }

    public static class DictionaryFactory
    {
        public static DictionaryViewModel CreateDictionaryViewModelInstance(Dictionary dictionary, PictureDictionary pictureDictionary)
        {
            return new DictionaryViewModel("Dictionary");
        }

        public static DictionaryViewModel CreatePictureDictionaryViewModelInstance(PictureDictionary pictureDictionary, Dictionary dictionary, IPictureDictionaryListener listener)
        {
            return new DictionaryViewModel("Picture dictionary");
        }
    }

    public class DictionaryViewModel
    {
        public event ReplaceTextHandler ReplaceText;
        public event RunFactFind RunFactFinder;

        public DictionaryViewModel(string title)
        {
            Window = new StandInWindow(title);
        }

        public StandInWindow Window { get; }

        public void SearchForWord(string word)
        {
            Window.Content = word;
        }
    }

    /// <summary>
    /// The pop-up dictionary shown beside a selected word.
    /// </summary>
    public class MiniDictionaryPresenter
    {
        public event RunFactFind RunFactFinder;

        private static MiniDictionaryPresenter _instance;

        public static MiniDictionaryPresenter GetInstance(Dictionary dictionary)
        {
            return _instance ?? (_instance = new MiniDictionaryPresenter());
        }

        public bool Enabled { get; set; }

        public void SelectedWordChanged(string word, Point position)
        {
        }

        public bool IsPopUpVisible()
        {
            return false;
        }

        public bool HasFocus()
        {
            return false;
        }

        public void SetFocus()
        {
        }

        public void Hide()
        {
        }
    }
}

namespace ImageDictionaryDomainLayer.ImageDBSearch
{
    public class ImageDBSearch
    {
        public List<byte[]> ElectronSearch(string word)
        {
            return new List<byte[]>();
        }
    }
}
