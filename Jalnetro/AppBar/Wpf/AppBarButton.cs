using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Jalnetro.AppBar.Wpf
{
	/// <summary>
	/// A toolbar button: its tag names the feature it starts, and setting IsAnimating plays a
	/// short pulse once.
	/// </summary>
	public class AppBarButton : Button
	{
		public static readonly DependencyProperty IsAnimatingProperty = DependencyProperty.Register(
			nameof(IsAnimating), typeof(bool), typeof(AppBarButton), new PropertyMetadata(false, OnIsAnimatingChanged));

		/// <summary>
		/// The feature tag handed to the toolbar controller when the button is clicked.
		/// </summary>
		public string ButtonTag { get; set; }

		/// <summary>
		/// The key shown over the button while access keys are displayed.
		/// </summary>
		public string AccessKey { get; set; } = string.Empty;

		public bool IsAnimating
		{
			get => (bool)GetValue(IsAnimatingProperty);
			set => SetValue(IsAnimatingProperty, value);
		}

		private static void OnIsAnimatingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!(bool)e.NewValue)
			{
				return;
			}
			var button = (AppBarButton)d;
			var pulse = new DoubleAnimation(1, 0.3, TimeSpan.FromMilliseconds(300)) { AutoReverse = true, RepeatBehavior = new RepeatBehavior(2) };
			pulse.Completed += (sender, args) => button.IsAnimating = false;
			button.BeginAnimation(OpacityProperty, pulse);
		}
	}
}
