using App.Geometry;

namespace Picking
{
	/// <summary>
	/// One node a pick ray passed through: the face of its bounds the ray entered by (Inside when
	/// the ray starts in them), and where, at what distance from the ray's start.
	/// </summary>
	public struct HitInfo
	{
		private Animation.Canvas2 node;

		private BoundingBox.BoxFace? side;

		private double distance;

		private Vector3 point;

		public HitInfo(Animation.Canvas2 Node, BoundingBox.BoxFace? Side, double Distance, Vector3 Point)
		{
			this.node = Node;
			this.side = Side;
			this.distance = Distance;
			this.point = Point;
		}

		public Animation.Canvas2 Node
		{
			get
			{
				return this.node;
			}
		}

		public BoundingBox.BoxFace? Side
		{
			get
			{
				return this.side;
			}
		}

		public double Distance
		{
			get
			{
				return this.distance;
			}
		}

		public Vector3 Point
		{
			get
			{
				return this.point;
			}
		}
	}
}
