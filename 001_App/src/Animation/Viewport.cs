using System.Collections.Generic;
using System.Drawing;

using App.Geometry;
using OpenTK.Graphics.OpenGL;
using Picking;

namespace Animation
{
	/// <summary>
	/// An area of the target from (X, Y) to its top right corner, drawn over what is already
	/// there: the depth buffer is cleared first, the colour only when a ClearColor is given. When
	/// a mouse button goes down, a ray from the pointer through the cameras in it fills Hits,
	/// nearest first, and the nodes hit are offered the click in that order.
	/// </summary>
	public class Viewport : Canvas2
	{
		private float x;

		private float y;

		private Color42 clearColor;

		private float clearDepth;

		private ExtendedWindowSettings window;

		private Rectangle area;

		private List<HitInfo> hits = new List<HitInfo>();

		public Viewport(float X, float Y, Color42 ClearColor, float ClearDepth)
			: base("Viewport")
		{
			this.x = X;
			this.y = Y;
			this.clearColor = ClearColor;
			this.clearDepth = ClearDepth;
			Button.ButtonWentDown += OnButtonDown;
		}

		/// <summary>
		/// What the last mouse press hit, nearest first.
		/// </summary>
		public List<HitInfo> Hits
		{
			get
			{
				return this.hits;
			}
		}

		public override void Render(Canvas canvas)
		{
			if (!Visible)
			{
				return;
			}
			this.window = canvas.Host as ExtendedWindowSettings;
			Rectangle outer = canvas.Viewport;
			this.area = new Rectangle(outer.X + (int)this.x, outer.Y + (int)this.y, outer.Width - (int)this.x, outer.Height - (int)this.y);
			if (this.area.Width <= 0 || this.area.Height <= 0)
			{
				return;
			}
			// glClear ignores the viewport, so the scissor box keeps it to the area.
			GL.Enable(EnableCap.ScissorTest);
			GL.Scissor(this.area.X, this.area.Y, this.area.Width, this.area.Height);
			GL.ClearDepth(this.clearDepth);
			if (this.clearColor != null)
			{
				GL.ClearColor(this.clearColor.Red, this.clearColor.Green, this.clearColor.Blue, this.clearColor.Alpha);
			}
			SharedResources.ImageSet.Clear(this.clearColor != null, true, false, false);
			GL.Disable(EnableCap.ScissorTest);

			Canvas inner = canvas.CreateChild(canvas.Matrix);
			inner.Viewport = this.area;
			inner.KeepViewport = false;
			RenderChildren(inner);
			SharedResources.Primitives.SetViewport(outer.X, outer.Y, outer.Width, outer.Height);
		}

		/// <summary>
		/// Casts a ray from a pointer position (GL window pixels) through every camera in the
		/// viewport, nearest hit first.
		/// </summary>
		public List<HitInfo> CastRay(double x, double y)
		{
			List<HitInfo> result = new List<HitInfo>();
			if (!this.area.Contains((int)x, (int)y))
			{
				return result;
			}
			foreach (Canvas2 node in this)
			{
				CameraNode camera = node as CameraNode;
				if (camera != null && camera.Visible)
				{
					result.AddRange(camera.CastRay(x, y));
				}
			}
			result.Sort((first, second) => first.Distance.CompareTo(second.Distance));
			return result;
		}

		private void OnButtonDown(Button button)
		{
			if (!Visible || this.window == null || this.window.InputContext == null)
			{
				return;
			}
			InputContext.MouseInput mouse = this.window.InputContext.Mouse;
			if (mouse.Buttons.IndexOf(button) < 0)
			{
				return;
			}
			this.hits.Clear();
			this.hits.AddRange(CastRay(mouse.X.Value, mouse.Y.Value));
			foreach (HitInfo hit in this.hits.ToArray())
			{
				if (hit.Node.OnPointerDown(hit, button))
				{
					break;
				}
			}
		}
	}
}
