namespace CallbackBases
{
	/// <summary>
	/// Carries work to the GL window's thread, where the panel's GL calls must run.
	/// </summary>
	internal abstract class EventDispatcherBase
	{
		public abstract void Post(System.Action action);

		/// <summary>
		/// Runs what was posted; the GL window calls this once per frame.
		/// </summary>
		public abstract void Dispatch();
	}

	/// <summary>
	/// Carries work to the WinForms main window's thread.
	/// </summary>
	internal abstract class MessageDispatcherBase
	{
		public abstract void Post(System.Action action);
	}
}
