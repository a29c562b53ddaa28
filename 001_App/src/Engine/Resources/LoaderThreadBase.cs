/*
 * Base for a background loader: StartLoader starts it, ReadySignal reports when it is ready, and
 * PendingActions holds the queued load callbacks.
 */
using System.Collections.Generic;

namespace Engine.Resources
{
	abstract class LoaderThreadBase
	{
		public abstract void StartLoader();
		public System.Threading.EventWaitHandle ReadySignal = null;
		public System.Collections.Generic.List<LoadCallback> PendingActions = new System.Collections.Generic.List<LoadCallback>();
	}
}
