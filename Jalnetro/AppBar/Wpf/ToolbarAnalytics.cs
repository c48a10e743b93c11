using System.Reflection;

namespace Jalnetro.AppBar.Wpf
{
	/// <summary>
	/// The toolbar's own analytics events, sent through the analytics component.
	/// </summary>
	internal static class ToolbarAnalytics
	{
		private static string appVersion = string.Empty;

		/// <summary>
		/// Records the application's version, which the opened event carries.
		/// </summary>
		public static void SetAppVersion()
		{
			appVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

		public static void SendApplicationOpenedEvent()
		{
			Analytics.Analytics.Send($"Toolbar - Application Opened - {appVersion}", 1);
		}

		public static void SendToolbarDockTypeChanged(string dockType)
		{
			Analytics.Analytics.Send($"Toolbar - Dock Type - {dockType}", 1);
		}
	}
}
