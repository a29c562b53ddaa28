using System.Drawing;

using App.Geometry;

namespace Animation
{
	/// <summary>
	/// What a node is rendered with: the target it draws into, the model matrix accumulated down
	/// the tree and the camera in effect. Nodes pass a new Canvas to their children.
	/// </summary>
	public class Canvas
	{
		private AnimationSettings host;

		private Matrix4 matrix;

		private CameraNode camera;

		private Rectangle viewport;

		private bool keepViewport;

		/// <summary>
		/// The viewport starts as the whole host when the host is a window; without a host it is
		/// empty.
		/// </summary>
		public Canvas(AnimationSettings Host, Matrix4 Matrix, CameraNode Camera)
		{
			this.host = Host;
			this.matrix = Matrix;
			this.camera = Camera;
			ExtendedWindowSettings window = Host as ExtendedWindowSettings;
			if (window != null)
			{
				this.viewport = new Rectangle(0, 0, window.Width, window.Height);
			}
		}

		public AnimationSettings Host
		{
			get
			{
				return this.host;
			}
		}

		/// <summary>
		/// Model matrix from the camera's world to the node being rendered.
		/// </summary>
		public Matrix4 Matrix
		{
			get
			{
				return this.matrix;
			}
			set
			{
				this.matrix = value;
			}
		}

		public CameraNode Camera
		{
			get
			{
				return this.camera;
			}
			set
			{
				this.camera = value;
			}
		}

		/// <summary>
		/// The target area in GL pixels, origin bottom left.
		/// </summary>
		public Rectangle Viewport
		{
			get
			{
				return this.viewport;
			}
			set
			{
				this.viewport = value;
			}
		}

		/// <summary>
		/// Set when the target has already set the GL viewport (an off-screen framebuffer bound
		/// with its own size): cameras then keep the GL viewport instead of applying Viewport.
		/// </summary>
		public bool KeepViewport
		{
			get
			{
				return this.keepViewport;
			}
			set
			{
				this.keepViewport = value;
			}
		}

		/// <summary>
		/// A canvas for the children of a node, with the same target.
		/// </summary>
		public Canvas CreateChild(Matrix4 Matrix)
		{
			Canvas child = new Canvas(this.host, Matrix, this.camera);
			child.viewport = this.viewport;
			child.keepViewport = this.keepViewport;
			return child;
		}
	}
}
