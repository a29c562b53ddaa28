namespace App.Graphics
{
	class MessageDispatcher : CallbackBases.MessageDispatcherBase
	{
		/// <summary>
		/// The main window; until it exists, posted work runs on the caller's thread.
		/// </summary>
		public System.Windows.Forms.Control Target = null;

		public override void Post(System.Action action)
		{
			if (Target != null && Target.IsHandleCreated)
			{
				Target.BeginInvoke(action);
			}
			else if (Target == null)
			{
				action();
			}
		}
	}
}
