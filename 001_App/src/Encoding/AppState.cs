namespace Encoding
{
	/// <summary>
	/// What the running Studio shares between its windows.
	/// </summary>
	internal static class AppState
	{
		/// <summary>
		/// The GL window (an OpenTK.GameWindow), set when it is created.
		/// </summary>
		public static App.Geometry.IWindow Window = null;

		/// <summary>
		/// The printer's build space, set at start from the stored settings.
		/// </summary>
		public static PrinterSettings PrinterSettings = null;
	}

	internal class PrinterSettings
	{
		public int BuildSpaceWidth { get; set; }

		public int BuildSpaceDepth { get; set; }

		public int BuildSpaceHeight { get; set; }
	}
}
