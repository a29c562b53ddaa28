using App.Geometry;

namespace Animation
{
	/// <summary>
	/// The settings a GL window is built from, and the entry points it calls: OnLoad and
	/// SubscribeInput once the GL context exists, Update and Render every frame,
	/// UnsubscribeInput when it closes.
	/// </summary>
	public abstract class ExtendedWindowSettings : AnimationSettings
	{
		private int width;

		private int height;

		private string title;

		private InputContext inputContext;

		protected ExtendedWindowSettings(string Name, int Width, int Height, string Title)
			: base(Name)
		{
			this.width = Width;
			this.height = Height;
			this.title = Title;
		}

		/// <summary>
		/// The client size in pixels; the window sets it when it is resized.
		/// </summary>
		public int Width
		{
			get
			{
				return this.width;
			}
			set
			{
				this.width = value;
			}
		}

		public int Height
		{
			get
			{
				return this.height;
			}
			set
			{
				this.height = value;
			}
		}

		public string Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
			}
		}

		/// <summary>
		/// The keyboard and mouse of the window, set by the window before OnLoad.
		/// </summary>
		public InputContext InputContext
		{
			get
			{
				return this.inputContext;
			}
			set
			{
				this.inputContext = value;
			}
		}

		public virtual void OnLoad()
		{
		}

		public virtual void SubscribeInput()
		{
		}

		public virtual void UnsubscribeInput()
		{
		}

		/// <summary>
		/// elapsed is in milliseconds.
		/// </summary>
		public abstract void Update(double elapsed);

		public abstract void Render();

		/// <summary>
		/// Clears colour and depth to ClearColor.
		/// </summary>
		public override void ClearTarget()
		{
			OpenTK.Graphics.OpenGL.GL.ClearColor(ClearColor);
			SharedResources.ImageSet.Clear(true, true, false, false);
		}
	}
}
