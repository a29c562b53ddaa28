using System.Threading;

namespace App.Graphics
{
	partial class ResourceLoaderThread
	{
		/// <summary>
		/// Starts the loader thread and returns once its GL context (shared with the window's,
		/// which must exist by then) is current; from then on it runs PendingActions in order.
		/// </summary>
		public override void StartLoader()
		{
			this.ReadySignal = new EventWaitHandle(false, EventResetMode.ManualReset);
			this.loaderThread = new Thread(this.RunLoop);
			this.loaderThread.Name = "Resource Loader";
			this.loaderThread.IsBackground = true;
			this.loaderThread.Start();
			this.ReadySignal.WaitOne();
		}
	}
}
