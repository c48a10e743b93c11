using System;
using System.Runtime.InteropServices;

namespace Jalnetro_Presentation_Services
{
    public static class ImageUtilities
    {
        /// <summary>
        /// The top-level window of the class and title given (either may be null); IntPtr.Zero if none.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
    }
}
