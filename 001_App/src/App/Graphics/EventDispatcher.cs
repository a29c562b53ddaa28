/*
 * Queues actions from any thread and runs them in the order they were posted when Dispatch is
 * called.
 */
namespace App.Graphics
{
	class EventDispatcher : CallbackBases.EventDispatcherBase
	{
		private System.Collections.Concurrent.ConcurrentQueue<System.Action> pending = new System.Collections.Concurrent.ConcurrentQueue<System.Action>();

		public override void Post(System.Action action)
		{
			pending.Enqueue(action);
		}

		public override void Dispatch()
		{
			System.Action action;
			// An action posted while the queue is draining also runs in this same call.
			while (pending.TryDequeue(out action))
			{
				action();
			}
		}
	}
}
