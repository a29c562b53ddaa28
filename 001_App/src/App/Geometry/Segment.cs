namespace App.Geometry
{
	/// <summary>
	/// A line segment from Vector1 to Vector2, used as a pick ray starting at Vector1.
	/// </summary>
	public class Segment
	{
		private Vector3 vector1;

		private Vector3 vector2;

		public Segment(Vector3 Vector1, Vector3 Vector2)
		{
			this.vector1 = Vector1;
			this.vector2 = Vector2;
		}

		public Vector3 Vector1
		{
			get
			{
				return this.vector1;
			}
		}

		public Vector3 Vector2
		{
			get
			{
				return this.vector2;
			}
		}

		/// <summary>
		/// The unit vector from Vector1 toward Vector2.
		/// </summary>
		public Vector3 Direction()
		{
			return Vector3.Subtract(this.vector2, this.vector1).Normalized();
		}
	}
}
