/*
 * Runs a background loader with its own hidden OpenTK window and GL context. It works through
 * PendingActions one callback at a time, so GL resources can be created away from the render
 * thread.
 */
using System;
using OpenTK.Graphics.OpenGL;

namespace App.Graphics
{
	/// <summary>
	/// This is a secondary thread that runs in OpenTK. You can send it various compound graphics tasks.
	/// </summary>
	partial class ResourceLoaderThread : Engine.Resources.LoaderThreadBase
	{
		public ResourceLoaderThread(bool StartNow = false)
		{
			if (StartNow)
				this.StartLoader();
		}
		
		private System.Threading.Thread loaderThread = null;
		public void RunLoop()
		{
			this.nativeWindow = new OpenTK.NativeWindow();
			// The context must be current on this thread, or the GL calls made by queued callbacks
			// have no target.
			this.context = new OpenTK.Graphics.GraphicsContext(OpenTK.Graphics.GraphicsMode.Default, nativeWindow.WindowInfo);
			this.context.MakeCurrent(this.nativeWindow.WindowInfo);
			// Wakes anything waiting for the context to be ready, then closes the handle, so it
			// signals only once.
			this.ReadySignal.Set();
			this.ReadySignal.Close();
			int count = PendingActions.Count;
			// count never falls below zero, so the loop ends only when EngineFlags.Running is
			// cleared, which GlEngine.Shutdown does.
			while (count > -1 && App.Geometry.EngineFlags.Running)
			{
				if (count > 0)
				{
					this.loaderThread.Priority = System.Threading.ThreadPriority.BelowNormal;
					try
					{
						// The oldest entry goes first. A null entry is simply dropped.
						if (PendingActions[0] == null)
						{
							this.PendingActions.RemoveAt(0);
						}
						else
						{
							PendingActions[0]();
							PendingActions.RemoveAt(0);
							// Flushing pushes the commands just issued to the driver before the
							// next entry.
							GL.Flush();
						}
					}
					catch (Exception ex1)
					{
						Console.WriteLine("Exception " + ex1.Message + " loading resource");
						// A failing entry is removed, so it is not retried on every pass.
						this.PendingActions.RemoveAt(0);
					}
				}
				else
				{
					this.loaderThread.Priority = System.Threading.ThreadPriority.Lowest;
					// While the queue is empty the thread drops to the lowest priority and polls
					// every 100 ms.
					System.Threading.Thread.Sleep(100);
				}
				// The hidden window's events are pumped on each pass.
				this.nativeWindow.ProcessEvents();
				count = PendingActions.Count;
			}
			// The context is disposed before the window it was created on.
			this.context.Dispose();
			this.nativeWindow.Dispose();
		}
		private OpenTK.INativeWindow nativeWindow = null;
		private OpenTK.Graphics.IGraphicsContext context = null;
		public static bool IsEnabled = true;
	}
}
