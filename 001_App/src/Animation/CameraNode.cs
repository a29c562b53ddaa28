using System.Collections.Generic;
using System.Drawing;

using App.Geometry;
using OpenTK.Graphics.OpenGL;
using PELRIVIK.Core;
using Picking;

namespace Animation
{
	/// <summary>
	/// Views its children through a lens from the place its coordinates give (a Trajectory:
	/// position, target and up). Children are in world space.
	/// </summary>
	public class CameraNode : Canvas2
	{
		private Lens lens;

		private Coordinates coordinates;

		private float localRaySize;

		private AnimationSettings host;

		/// <summary>
		/// The viewport of the last render, in GL pixels.
		/// </summary>
		private Rectangle area;

		public CameraNode(Lens Lens, Coordinates Coordinates, string Name)
			: base(Name)
		{
			this.lens = Lens;
			this.coordinates = Coordinates;
		}

		public Lens Lens
		{
			get
			{
				return this.lens;
			}
			set
			{
				this.lens = value;
			}
		}

		public Coordinates Coordinates
		{
			get
			{
				return this.coordinates;
			}
			set
			{
				this.coordinates = value;
			}
		}

		/// <summary>
		/// How far, in world units, a ray cast from this camera reaches around its line: the
		/// bounds it is tested against grow by this much on every side.
		/// </summary>
		public float LocalRaySize
		{
			get
			{
				return this.localRaySize;
			}
			set
			{
				this.localRaySize = value;
			}
		}

		public Matrix4 GetViewMatrix()
		{
			return this.coordinates.GetInverseMatrix();
		}

		public Matrix4 GetProjectionMatrix()
		{
			return this.lens.GetProjection(0d, 0d, this.area.Width, this.area.Height);
		}

		/// <summary>
		/// Sets the viewport, projection and view, draws the children and turns off the lights
		/// among them again. The GL matrices are restored afterwards.
		/// </summary>
		public override void Render(Canvas canvas)
		{
			if (!Visible)
			{
				return;
			}
			this.host = canvas.Host;
			if (canvas.KeepViewport)
			{
				int[] viewport = SharedResources.Primitives.GetViewport();
				this.area = new Rectangle(viewport[0], viewport[1], viewport[2], viewport[3]);
			}
			else
			{
				this.area = canvas.Viewport;
				SharedResources.Primitives.SetViewport(this.area.X, this.area.Y, this.area.Width, this.area.Height);
			}
			if (this.area.Width <= 0 || this.area.Height <= 0)
			{
				return;
			}
			SharedResources.Scene.SetMatrix(RenderMode.Projection);
			GL.PushMatrix();
			SharedResources.Scene.LoadIdentity();
			SharedResources.Scene.MultiplyMatrix(GetProjectionMatrix());
			SharedResources.Scene.SetMatrix(RenderMode.ModelView);
			GL.PushMatrix();
			SharedResources.Scene.LoadIdentity();
			SharedResources.Scene.MultiplyMatrix(GetViewMatrix());

			Canvas inner = canvas.CreateChild(Matrix4.Identity());
			inner.Camera = this;
			// Lights go on first, so they light every child whatever the order they were added in.
			foreach (Canvas2 node in this)
			{
				if (node is Light)
				{
					node.Render(inner);
				}
			}
			RenderChildren(inner);

			bool lit = false;
			foreach (Canvas2 node in this)
			{
				Light light = node as Light;
				if (light != null)
				{
					light.Release();
					lit = true;
				}
			}
			if (lit)
			{
				SharedResources.Lights.Disable();
				AnimationSettings.Lighting = false;
			}

			SharedResources.Scene.SetMatrix(RenderMode.Projection);
			GL.PopMatrix();
			SharedResources.Scene.SetMatrix(RenderMode.ModelView);
			GL.PopMatrix();
		}

		/// <summary>
		/// Maps a point on the target (GL window pixels as InputContext.Mouse gives them, and a
		/// depth from 0 at the near plane to 1 at the far plane) into world space, through the
		/// viewport of the last render and the current lens and coordinates.
		/// </summary>
		public Vector3 Unproject(Vector3 point)
		{
			Vector3 pixel = this.host != null ? this.host.TransformPoint(point) : point;
			return SharedResources.Scene.Unproject(pixel, this.area.X, this.area.Y, this.area.Width, this.area.Height, GetViewMatrix(), GetProjectionMatrix());
		}

		/// <summary>
		/// Casts a ray from a pointer position on the target through the children and returns
		/// what it hits, nearest first.
		/// </summary>
		public List<HitInfo> CastRay(double x, double y)
		{
			List<HitInfo> hits = new List<HitInfo>();
			if (this.area.Width <= 0 || this.area.Height <= 0)
			{
				return hits;
			}
			Segment ray = new Segment(Unproject(new Vector3(x, y, 0d)), Unproject(new Vector3(x, y, 1d)));
			HitTest(ray, Matrix4.Identity(), hits);
			hits.Sort((first, second) => first.Distance.CompareTo(second.Distance));
			return hits;
		}

		/// <summary>
		/// Tests the children against a ray in world space; the LocalRaySize margin applies to
		/// every node below this camera.
		/// </summary>
		public override void HitTest(Segment ray, Matrix4 world, List<HitInfo> hits)
		{
			if (!Visible)
			{
				return;
			}
			double saved = RayMargin;
			RayMargin = this.localRaySize;
			try
			{
				base.HitTest(ray, world, hits);
			}
			finally
			{
				RayMargin = saved;
			}
		}
	}
}
