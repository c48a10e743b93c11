// Stand-in for the product's Check It proof-reader (Jalnetro.ReadAndWrite.CheckIt), which checks the
// text of a document window. This one cannot attach to a window, so it never turns on.
using System;
using Dictionary_Application_Layer;

namespace Jalnetro.ReadAndWrite.CheckIt
{
    public enum CheckItMode { Off, SpellCheckWhileScreenLocked }

    public class CheckIt
    {
        public CheckIt(object toolbar, Dictionary dictionary)
        {
        }

        /// <summary>
        /// Check It runs no spelling server processes, so there are none to end.
        /// </summary>
        public static void KillSpellingServerProcesses()
        {
        }

        public bool SendReplacementAnalytics { get; set; }

        public bool IsOn { get; private set; }

        public CheckItMode Mode { get; private set; }

        public bool IsAvailable(IntPtr window)
        {
            return false;
        }

        public void Start(IntPtr window, object spellingListener, string text = null)
        {
        }

        public void StartGuidedWindow(IntPtr window, object spellingListener)
        {
        }

        public void Stop(bool keepWindow)
        {
            IsOn = false;
        }
    }
}
