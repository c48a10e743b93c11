// Stand-in for the event arguments of the product's speech hook listener (RW8.SpeechHookListener).
using System;

namespace RW8
{
    /// <summary>
    /// A misspelt word the hook found while the user typed.
    /// </summary>
    public class SpellDialogEventArgs : EventArgs
    {
        public string _sCheckWord;
        public int _iCheckWordStartPos;
        public string _sContextSent;
        public bool _blnSpellAsIType;
        public bool _blnTrailingSpace;
    }

    /// <summary>
    /// The index of the screenshot word being spoken.
    /// </summary>
    public class ScreenshotEventArgs : EventArgs
    {
        public int iHighlightWordIndex;
    }
}
