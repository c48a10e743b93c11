using System.Windows;

namespace CommonControls
{
    /// <summary>
    /// Base of the application's own windows.
    /// </summary>
    public class RWBaseWindow : Window
    {
        /// <summary>
        /// Shows the window, restored if it was minimised, and brings it to the front.
        /// </summary>
        public void ShowWindow()
        {
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }
            Show();
            Activate();
        }
    }
}
