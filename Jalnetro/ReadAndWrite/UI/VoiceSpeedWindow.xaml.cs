/*
 * Window whose only code sets the application's main window as its owner when Loaded runs, so it
 * stays above that window and minimises with it.
 */
using RW8;
using System.Windows;

namespace Jalnetro.ReadAndWrite.UI
{
    public partial class VoiceSpeedWindow : Window
    {
        public VoiceSpeedWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Owner = Application.Current.MainWindow;
        }
    }
}
