using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CommonControls
{
    /// <summary>
    /// A 0 to 100 slider with tick marks that shows its value while it is dragged.
    /// </summary>
    public class SliderWithLabelsCC : Slider
    {
        public SliderWithLabelsCC()
        {
            Minimum = 0;
            Maximum = 100;
            TickFrequency = 10;
            TickPlacement = TickPlacement.BottomRight;
            AutoToolTipPlacement = AutoToolTipPlacement.TopLeft;
        }
    }
}
