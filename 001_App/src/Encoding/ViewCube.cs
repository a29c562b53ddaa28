using System.Collections.Generic;

using App.Geometry;
using PELRIVIK.Core;
using Picking;

namespace Encoding
{
	/// <summary>
	/// A cube in the HUD that shows how the scene camera looks at the build space. Its faces lie
	/// along the world axes; Coordinates turns it (only the turn of its matrix counts, usually the
	/// camera's trajectory transposed), and it sits in the middle of RenderSize, as wide as that.
	/// A click on it leaves the hit face, named as BoundingBox names the faces of a box, in the
	/// viewport's Hits.
	/// </summary>
	internal class ViewCube : Input3.Widget
	{
		private Coordinates coordinates;

		/// <summary>
		/// Starts turned as seen from the camera with these coordinates.
		/// </summary>
		public ViewCube(Coordinates Camera, ScreenRect Rect, Input3.GestureKind Origin)
			: base(Rect, Origin, "", 0, null, null, false)
		{
			this.coordinates = Coordinates.Create(Camera.Trajectory.ToMatrix().Transpose());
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
		/// Maps the unit cube round the origin to where the cube is drawn.
		/// </summary>
		internal Matrix4 GetCubeMatrix()
		{
			Matrix4 matrix = this.coordinates.GetMatrix();
			Matrix4 turn = new Matrix4(1.0);
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					turn[i, j] = matrix[i, j];
				}
			}
			ScreenRect area = RenderSize;
			Matrix4 scale = new Matrix4(1.0);
			scale[0, 0] = area.Width;
			scale[1, 1] = area.Width;
			scale[2, 2] = area.Width;
			Matrix4 place = Matrix4.FromTranslation(new Vector3(area.X + area.Width / 2d, area.Y + area.Height / 2d, Level));
			return Matrix4.Multiply(place, Matrix4.Multiply(scale, turn));
		}

		public override void HitTest(Segment ray, Matrix4 world, List<HitInfo> hits)
		{
			if (!Visible || !Collidable)
			{
				return;
			}
			HitTestBounds(new BoundingBox(0.5d), ray, Matrix4.Multiply(world, GetCubeMatrix()), hits);
		}
	}
}
