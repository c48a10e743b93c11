// Plain window shared by the stand-ins of the product's engine windows (spelling, dictionary,
// picture dictionary, prediction): the listener shows them with ShowWindow and watches their
// Loaded, Activated and Closing events.
using System.Windows;

namespace Stubs
{
    public class StandInWindow : Window
    {
        public StandInWindow(string title)
        {
            Title = title;
            Width = 320;
            Height = 240;
            Topmost = true;
        }

        public void ShowWindow()
        {
            Show();
            Activate();
        }
    }
}
