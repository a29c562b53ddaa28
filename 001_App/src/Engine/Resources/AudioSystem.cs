namespace Engine.Resources
{
	/// <summary>
	/// The OpenAL context of an engine created with audio.
	/// </summary>
	static class AudioSystem
	{
		private static OpenTK.Audio.AudioContext context = null;

		public static void Initialize()
		{
			if (context == null)
			{
				context = new OpenTK.Audio.AudioContext();
			}
		}

		public static void Shutdown()
		{
			if (context != null)
			{
				context.Dispose();
				context = null;
			}
		}
	}
}
