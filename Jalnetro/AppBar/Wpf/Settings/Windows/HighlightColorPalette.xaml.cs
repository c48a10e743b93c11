/*
 * Highlight colour palette control that exposes a bindable SelectedColor string dependency
 * property; its click handler reads the clicked button's Tag as lower-case text.
 */
using System.Windows;
using System.Windows.Controls;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    public partial class HighlightColorPalette : UserControl
    {
        public static readonly DependencyProperty SelectedColorProperty =
                    DependencyProperty.Register("SelectedColor", typeof(string), typeof(HighlightColorPalette));

        public string SelectedColor
        {
            get { return (string)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public HighlightColorPalette()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The Tag must be set, since ToString is called on it; a Tag of "Yellow" gives
            // "yellow".
            var highlightingColor = ((Button)sender).Tag.ToString().ToLower();
        }
    }
}
