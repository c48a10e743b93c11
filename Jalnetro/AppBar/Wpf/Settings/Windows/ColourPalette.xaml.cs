/*
 * Colour palette control that exposes the chosen colour as the bindable SelectedColor string;
 * clicking a palette button copies the text of that button's background brush into it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    public partial class ColourPalette : UserControl
    {
        public static readonly DependencyProperty SelectedColorProperty =
                DependencyProperty.Register("SelectedColor", typeof(string), typeof(ColourPalette));

        public string SelectedColor
        {
            get { return (string)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public ColourPalette()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            // For a solid colour brush, ToString gives hex text such as #FFFF0000, and that text
            // becomes the stored colour.
            var backgroundColour = ((Button)sender).Background.ToString();

            // Skips the assignment when the clicked colour already matches SelectedColor.
            if (backgroundColour != SelectedColor)
            {
                SelectedColor = backgroundColour;
            }
        }
    }
}
