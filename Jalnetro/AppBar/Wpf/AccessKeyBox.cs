/*
 * An adorner that draws the access key in 11-point Segoe UI inside a bordered box at the adorned
 * element's origin.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Jalnetro.AppBar.Wpf
{
	/// <summary>
	/// Draws a button's access key in a small box over its top-left corner.
	/// </summary>
	public class AccessKeyBox : Adorner
	{
		private readonly string text;
		private readonly SolidColorBrush background;
		private readonly SolidColorBrush foreground;

		public AccessKeyBox(UIElement adornedElement, string text, SolidColorBrush background, SolidColorBrush foreground) : base(adornedElement)
		{
			this.text = text;
			this.background = background;
			this.foreground = foreground;
			// Clicks pass through the box to the button underneath.
			IsHitTestVisible = false;
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			var formattedText = new FormattedText(text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
				new Typeface("Segoe UI"), 11, foreground, VisualTreeHelper.GetDpi(this).PixelsPerDip);
			// The box adds 3 on each side and 1 above and below, so text 8 wide and 15 high gives
			// a 14 by 17 box.
			var box = new Rect(0, 0, formattedText.Width + 6, formattedText.Height + 2);
			drawingContext.DrawRectangle(background, new Pen(foreground, 1), box);
			drawingContext.DrawText(formattedText, new Point(3, 1));
		}
	}
}
