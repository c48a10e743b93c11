using System;
using System.Runtime.InteropServices;

namespace Jalnetro_Presentation_Services
{
    public class ImageUtilities
    {
        /// <summary>
        /// The top-level window of the class and title given (either may be null); IntPtr.Zero if none.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, IntPtr lpdwProcessId);

        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();

        [DllImport("user32.dll")]
        private static extern bool AttachThreadInput(uint idAttach, uint idAttachTo, bool fAttach);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Brings the window to the front even when another program has the focus, by sharing
        /// that program's input for the moment; 1 if it came to the front, otherwise 0.
        /// </summary>
        public int ForceForegroundWindow(IntPtr hWnd)
        {
            uint foregroundThread = GetWindowThreadProcessId(GetForegroundWindow(), IntPtr.Zero);
            uint thisThread = GetCurrentThreadId();
            bool attached = foregroundThread != thisThread && AttachThreadInput(thisThread, foregroundThread, true);
            bool result = SetForegroundWindow(hWnd);
            if (attached)
            {
                AttachThreadInput(thisThread, foregroundThread, false);
            }
            return result ? 1 : 0;
        }
    }
}
