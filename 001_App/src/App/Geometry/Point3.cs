/*
 * Holds three doubles that combine component by component. The + and scalar * operators each
 * return a new instance, so 0.5·p + 0.5·q gives the midpoint.
 */
namespace App.Geometry
{
	/// <summary>
	/// Three plain values that blend component by component.
	/// </summary>
	public class Point3
	{
		private double x;

		private double y;

		private double z;

		public Point3(double X, double Y, double Z)
		{
			this.x = X;
			this.y = Y;
			this.z = Z;
		}

		public static Point3 operator +(Point3 a, Point3 b)
		{
			return new Point3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Point3 operator *(double factor, Point3 p)
		{
			return new Point3(factor * p.x, factor * p.y, factor * p.z);
		}
	}
}
