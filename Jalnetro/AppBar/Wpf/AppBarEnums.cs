/*
 * Edge and dock values; Top and Right carry different numbers in each.
 */
namespace Jalnetro.AppBar.Wpf
{
	public enum AppBarEdges
	{
		Left = 0,
		Top,
		Right,
		Bottom,
		Unknown,
		Float
	};

	public enum DockPosition
	{
		Left = 0,
		Right = 1,
		Top = 2,
		Bottom = 3
	};
}
