using System.Windows;

namespace ReadAndWriteWpf
{
    /// <summary>
    /// The WPF application: its resources are the theme dictionaries, styles and view model
    /// locator that the toolbar and settings windows look up.
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }
    }
}
