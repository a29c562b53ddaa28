namespace App.Geometry
{
	/// <summary>
	/// The plane A·x + B·y + C·z + D = 0 through three points. The normal (A, B, C) is
	/// (b - a) × (c - a), not normalised; OpenGL clipping keeps the side it points to.
	/// </summary>
	public class ClipEquation
	{
		private Vector3 normal;

		private double d;

		public ClipEquation(Vector3 a, Vector3 b, Vector3 c)
		{
			this.normal = Vector3.Multiply(Vector3.Subtract(b, a), Vector3.Subtract(c, a));
			this.d = -this.normal.Dot(a);
		}

		/// <summary>
		/// Where the infinite line through the segment meets the plane, on either side of
		/// Vector1. A line parallel to the plane divides by zero, which leaves infinite or NaN
		/// coordinates that no box contains.
		/// </summary>
		public Vector3 Intersect(Segment segment)
		{
			Vector3 origin = segment.Vector1;
			Vector3 direction = Vector3.Subtract(segment.Vector2, origin);
			double t = -(this.normal.Dot(origin) + this.d) / this.normal.Dot(direction);
			return Vector3.Add(origin, Vector3.Multiply(direction, t));
		}

		/// <summary>
		/// { A, B, C, D }, the layout glClipPlane takes.
		/// </summary>
		public double[] ToArray()
		{
			return new double[] { this.normal.X, this.normal.Y, this.normal.Z, this.d };
		}
	}
}
