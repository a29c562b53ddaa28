using System.Collections.Generic;

using App.Geometry;
using OpenTK.Graphics.OpenGL;
using PELRIVIK.Core;
using Picking;
using Primitives;

namespace Animation
{
	/// <summary>
	/// A group of nodes placed together by its own coordinates.
	/// </summary>
	public class NodeGroup : Canvas2
	{
		private Coordinates coordinates;

		public NodeGroup(string Name = "Group")
			: base(Name)
		{
			this.coordinates = new Coordinates((CoordinatePrimitive2)null);
		}

		public NodeGroup(CoordinatePrimitive2 Coordinates, string Name = "Group")
			: base(Name)
		{
			this.coordinates = new Coordinates(Coordinates);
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
		/// The box around the members in the group's parent space. An empty group gives an empty
		/// box at the origin.
		/// </summary>
		public BoundingBox AABB
		{
			get
			{
				BoundingBox bounds = GetBounds();
				if (bounds == null)
				{
					return new BoundingBox(new Vector3(0d), new Vector3(0d));
				}
				return bounds;
			}
		}

		/// <summary>
		/// Sets Static on the coordinates of each holder, so their matrices are built once.
		/// </summary>
		public void SetStatic(bool Static, params ICoordinateHolder[] holders)
		{
			foreach (ICoordinateHolder holder in holders)
			{
				holder.Coordinates.Static = Static;
			}
		}

		public override void Render(Canvas canvas)
		{
			if (!Visible)
			{
				return;
			}
			GL.PushMatrix();
			Matrix4 local = Coordinates.Combine(Matrix4.Identity(), this.coordinates);
			RenderChildren(canvas.CreateChild(Matrix4.Multiply(canvas.Matrix, local)));
			GL.PopMatrix();
		}

		public override BoundingBox GetBounds()
		{
			return TransformBounds(base.GetBounds(), this.coordinates.GetMatrix());
		}

		public override void HitTest(Segment ray, Matrix4 world, List<HitInfo> hits)
		{
			base.HitTest(ray, Matrix4.Multiply(world, this.coordinates.GetMatrix()), hits);
		}
	}
}
