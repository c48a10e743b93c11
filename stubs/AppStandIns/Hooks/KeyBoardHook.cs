// Stand-in for the product's low-level keyboard hook (RW8.Hooking.KeyBoardHook), which can swallow
// every key press while a feature has the keyboard. Nothing here installs a hook; the toolbar only
// ever releases the keyboard through this flag.
namespace RW8.Hooking
{
    public static class KeyBoardHook
    {
        /// <summary>True while every key press is to be discarded.</summary>
        public static bool DiscardAllKeys { get; set; }
    }
}
