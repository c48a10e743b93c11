using System;

namespace Jalnetro.WindowMessageCoordination.Models
{
	/// <summary>
	/// The screen edge the toolbar is docked to, as told to the companion app; None is floating.
	/// </summary>
	public enum DockEdge
	{
		None,
		Left,
		Top,
		Right,
		Bottom
	}

	public class AppStatusChangedEventArgs : EventArgs
	{
		public AppStatusChangedEventArgs(bool isRunning)
		{
			IsRunning = isRunning;
		}

		/// <summary>
		/// Whether the companion app is running now.
		/// </summary>
		public bool IsRunning { get; }
	}
}
