namespace App.Geometry
{
	/// <summary>
	/// Process-wide switches the engine reads at construction and while its threads run.
	/// </summary>
	static class EngineFlags
	{
		/// <summary>
		/// Cleared by Shutdown; the resource loader thread ends its loop when it goes false.
		/// </summary>
		public static bool Running = true;

		/// <summary>
		/// With this set the engine creates no resource loader thread and loads on the GL thread.
		/// </summary>
		public static bool SingleThreaded = false;

		public static bool DisableDynamicLoading = false;

		public static bool UseVertexBufferObjects = true;

		/// <summary>
		/// Debug log lines reach the console only while this is set.
		/// </summary>
		public static bool ConsoleLogging = false;

		/// <summary>
		/// Reads a whole stream as text, e.g. a shader source, and closes it.
		/// </summary>
		public static string ReadText(System.IO.Stream stream)
		{
			using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
			{
				return reader.ReadToEnd();
			}
		}
	}
}
