/*
 * Hosts a panel in an OpenTK game window on the engine's window thread. The panel constructor
 * registers the window in AppState, attaches a new input context to it and hands that context to
 * the panel. OnLoad initializes the shared GL engine, starts its resource loader and loads the
 * panel. Each update first runs work queued on EffectSet, then advances the panel. Each render
 * sets the viewport, draws the panel or clears the frame, then swaps buffers. Closing shuts the
 * engine down and posts Application.Exit to the main window.
 */
using System;
using OpenTK;
using OpenTK.Graphics;

namespace bj
{
	/// <summary>
	/// The GL window a panel runs in: created and run on the engine's window thread.
	/// </summary>
	class PlatformWindow : GameWindow, App.Geometry.IWindow
	{
		private Animation.ExtendedWindowSettings panel = null;

		public PlatformWindow(Animation.ExtendedWindowSettings panel)
			: base(panel.Width, panel.Height, GraphicsMode.Default, panel.Title)
		{
			this.panel = panel;
			Encoding.AppState.Window = this;
			App.Geometry.InputContext input = new App.Geometry.InputContext();
			input.Attach(this);
			panel.InputContext = input;
		}

		/// <summary>
		/// A window with no panel. A null mode builds the default colour, depth and stencil formats
		/// with the given sample count, and the null checks then leave each frame only cleared.
		/// </summary>
		public PlatformWindow(int width, int height, int samples, GraphicsMode mode)
			: base(width, height, mode ?? new GraphicsMode(GraphicsMode.Default.ColorFormat, GraphicsMode.Default.Depth, GraphicsMode.Default.Stencil, samples))
		{
			Encoding.AppState.Window = this;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Engine.Gl.GlEngine engine = (Engine.Gl.GlEngine)App.Geometry.SharedResources.ImageSet;
			// The engine is initialized here, on the window thread, before its loader starts and
			// before the panel loads.
			engine.Initialize();
			if (engine.ResourceLoader != null)
			{
				engine.ResourceLoader.StartLoader();
			}
			if (panel != null)
			{
				panel.OnLoad();
				Title = panel.Title;
				panel.SubscribeInput();
			}
		}

		protected override void OnResize(EventArgs e)
		{
			// The panel's size is current before the Resize handlers read its aspect ratio.
			if (panel != null)
			{
				panel.Width = Width;
				panel.Height = Height;
			}
			base.OnResize(e);
		}

		protected override void OnUpdateFrame(FrameEventArgs e)
		{
			base.OnUpdateFrame(e);
			// Work posted to EffectSet, such as the model load Main queues, runs on this thread
			// before the panel's update.
			App.Geometry.SharedResources.EffectSet.Dispatch();
			if (panel != null)
			{
				// FrameEventArgs.Time is in seconds and the panel takes milliseconds; for example,
				// 0.016 s becomes 16.
				panel.Update(e.Time * 1000d);
			}
		}

		protected override void OnRenderFrame(FrameEventArgs e)
		{
			base.OnRenderFrame(e);
			App.Geometry.SharedResources.Primitives.SetViewport(0, 0, Width, Height);
			if (panel != null)
			{
				panel.Render();
			}
			else
			{
				App.Geometry.SharedResources.ImageSet.Clear(true, true, false, false);
			}
			SwapBuffers();
		}

		protected override void OnClosed(EventArgs e)
		{
			if (panel != null)
			{
				panel.UnsubscribeInput();
			}
			// The engine shuts down before the base close handlers run.
			App.Geometry.SharedResources.ImageSet.Shutdown();
			base.OnClosed(e);
			// Closing the GL window ends the Studio.
			App.Geometry.SharedResources.ModelSet.Post(System.Windows.Forms.Application.Exit);
		}
	}
}
