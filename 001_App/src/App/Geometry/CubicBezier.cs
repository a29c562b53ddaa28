namespace App.Geometry
{
	/// <summary>
	/// The four control values of a cubic curve: end points P0 and P1 and the control points C0
	/// (next to P0) and C1 (next to P1). BezierEvaluator does the blending.
	/// </summary>
	public class CubicBezier<T>
	{
		private T p0;

		private T c0;

		private T c1;

		private T p1;

		public CubicBezier(T Point1, T ControlPoint1, T ControlPoint2, T Point2)
		{
			this.p0 = Point1;
			this.c0 = ControlPoint1;
			this.c1 = ControlPoint2;
			this.p1 = Point2;
		}

		public T P0
		{
			get
			{
				return this.p0;
			}
		}

		public T C0
		{
			get
			{
				return this.c0;
			}
		}

		public T C1
		{
			get
			{
				return this.c1;
			}
		}

		public T P1
		{
			get
			{
				return this.p1;
			}
		}
	}
}
