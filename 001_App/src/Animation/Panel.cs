using App.Geometry;

namespace Animation
{
	/// <summary>
	/// The content of a GL window: its children are drawn in the order they were added.
	/// </summary>
	public class Panel : ExtendedWindowSettings
	{
		private Canvas mainCanvas;

		public Panel(string Name, int Width, int Height, string Title)
			: base(Name, Width, Height, Title)
		{
			this.mainCanvas = new Canvas(this, Matrix4.Identity(), null);
		}

		/// <summary>
		/// The target the panel's nodes draw into.
		/// </summary>
		public AnimationSettings RenderHost
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// The canvas the panel renders with; its viewport follows the window size.
		/// </summary>
		public Canvas MainCanvas
		{
			get
			{
				return this.mainCanvas;
			}
		}

		public double GetAspectRatio()
		{
			return (double)Width / Height;
		}

		/// <summary>
		/// Advances every node; the nodes take the time in seconds.
		/// </summary>
		public override void Update(double elapsed)
		{
			Animate(this.mainCanvas, elapsed / 1000d);
		}

		public override void Render()
		{
			this.mainCanvas.Viewport = new System.Drawing.Rectangle(0, 0, Width, Height);
			// An off-screen render made with the main canvas may have left this set.
			this.mainCanvas.KeepViewport = false;
			Render(this.mainCanvas);
		}
	}
}
