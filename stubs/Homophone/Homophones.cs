// Stand-in for the product's homophone engine (RW8.Homophones.Homophones). It has no homophone
// lists, so it finds no homophones.
using System;
using System.Collections;

namespace RW8.Homophones
{
    public class HomWordEventArgs : EventArgs
    {
        public string Word;
    }

    public class Homophones
    {
        public enum LocalType { Gbr, Ntl, Au }

        private static Homophones _instance;

        public static Homophones Instance
        {
            get { return _instance ?? (_instance = new Homophones()); }
        }

        public LocalType LocationType { get; set; }

        public void Initialise()
        {
        }

        public void ReloadHomophones()
        {
            Initialise();
        }

        /// <summary>
        /// The homophones in the text, by position; always empty.
        /// </summary>
        public SortedList GetHomophonesInString(string text)
        {
            return new SortedList();
        }

        public bool isHomophone(string word)
        {
            return false;
        }
    }
}
