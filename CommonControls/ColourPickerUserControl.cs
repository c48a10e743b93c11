using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace CommonControls
{
    /// <summary>
    /// A colour button that opens a palette; the colour clicked becomes SelectedColour.
    /// </summary>
    public class ColourPickerUserControl : UserControl
    {
        public static readonly DependencyProperty SelectedColourProperty = DependencyProperty.Register(
            "SelectedColour", typeof(Color), typeof(ColourPickerUserControl),
            new FrameworkPropertyMetadata(Colors.Yellow, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((ColourPickerUserControl)d).button.Background = new SolidColorBrush((Color)e.NewValue)));

        private static readonly Color[] Palette =
        {
            Colors.Yellow, Colors.LightGreen, Colors.LightBlue, Colors.Pink,
            Colors.Orange, Colors.Plum, Colors.LightGray, Colors.White
        };

        private readonly ToggleButton button = new ToggleButton { Width = 40, Height = 22, Background = new SolidColorBrush(Colors.Yellow) };
        private readonly Popup popup = new Popup { StaysOpen = false };

        public ColourPickerUserControl()
        {
            button.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsOpen") { Source = popup, Mode = BindingMode.TwoWay });

            var swatches = new UniformGrid { Columns = 4, Background = Brushes.White };
            foreach (Color colour in Palette)
            {
                var swatch = new Button { Width = 24, Height = 24, Margin = new Thickness(2), Background = new SolidColorBrush(colour) };
                swatch.Click += (sender, e) =>
                {
                    SelectedColour = colour;
                    CloseColourPickerPopup();
                };
                swatches.Children.Add(swatch);
            }
            popup.PlacementTarget = button;
            popup.Child = new Border { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Child = swatches };

            var panel = new Grid();
            panel.Children.Add(button);
            panel.Children.Add(popup);
            Content = panel;
        }

        public Color SelectedColour
        {
            get { return (Color)GetValue(SelectedColourProperty); }
            set { SetValue(SelectedColourProperty, value); }
        }

        public void CloseColourPickerPopup()
        {
            popup.IsOpen = false;
        }
    }
}
