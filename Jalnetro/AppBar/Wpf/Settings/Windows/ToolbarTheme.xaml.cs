/*
 * User control that keeps the chosen theme as a colour string in the SelectedTheme dependency
 * property. Its button click handler reads the clicked button's background colour, converts it to
 * text and stores it there.
 */
using System.Windows;
using System.Windows.Controls;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// Interaction logic for ToolbarTheme.xaml
    /// </summary>
    public partial class ToolbarTheme : UserControl
    {

        /// <summary>
        /// Registered as "SelectedTheme", the name bindings and styles use.
        /// </summary>
        public static readonly DependencyProperty SelectedThemeProperty =
        DependencyProperty.Register("SelectedTheme", typeof(string), typeof(ToolbarTheme));

        public string SelectedTheme
        {
            get { return (string)this.GetValue(SelectedThemeProperty); }
            set { this.SetValue(SelectedThemeProperty, value); }
        }
        public ToolbarTheme()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // A solid colour brush prints as #AARRGGBB, and removing "#FF" drops a fully opaque
            // alpha. So #FF1E90FF becomes #1E90FF, while a partly transparent colour keeps all
            // eight digits.
            var color = ((Button)sender).Background.ToString().Replace("#FF","#");
            // Clicking the button that matches the current theme leaves the property untouched.
            if (color != this.SelectedTheme)
            {
                this.SelectedTheme = color;
            }
        }
    }
}
