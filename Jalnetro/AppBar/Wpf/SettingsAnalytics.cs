namespace RW8
{
	/// <summary>
	/// The analytics events of the settings pages, sent through the analytics component.
	/// </summary>
	internal static class SettingsAnalytics
	{
		/// <summary>
		/// A toolbar button switched on or off; fromQuickSettings tells where it was switched.
		/// </summary>
		public static void SendToolbarFeatureOnOff(string featureName, bool status, bool fromQuickSettings)
		{
			Analytics.Analytics.Send($"Settings - Toolbar Feature - {featureName} - {(status ? "On" : "Off")}{(fromQuickSettings ? " - Quick Settings" : string.Empty)}", 1);
		}

		public static void SendToolbarToolbarColourChanged(string colour)
		{
			Analytics.Analytics.Send($"Settings - Toolbar Colour - {colour}", 1);
		}
	}
}
