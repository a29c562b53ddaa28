/*
 * Holds a point in the plane that acts as a coordinate primitive. ToMatrix translates by (X, Y, 0)
 * and ToInverse by (-X, -Y, 0), so their product is the identity. The operators return new
 * instances, and the XML form is X and Y attributes on the element itself.
 */
using System.Xml;

namespace App.Geometry
{
	/// <summary>
	/// A point in the plane, placed as a translation by (X, Y, 0).
	/// </summary>
	public class Path2 : CoordinatePrimitive2
	{
		private double x;

		private double y;

		public Path2(double X, double Y)
		{
			this.x = X;
			this.y = Y;
		}

		public static Path2 operator +(Path2 a, Path2 b)
		{
			return new Path2(a.x + b.x, a.y + b.y);
		}

		/// <summary>
		/// Scaling and then adding blends two points: for example, 0.25·(0, 0) + 0.75·(4, 8) gives
		/// (3, 6).
		/// </summary>
		public static Path2 operator *(double factor, Path2 p)
		{
			return new Path2(factor * p.x, factor * p.y);
		}

		public override Matrix4 ToMatrix()
		{
			return Matrix4.FromTranslation(new Vector3(this.x, this.y, 0.0));
		}

		public override Matrix4 ToInverse()
		{
			return Matrix4.FromTranslation(new Vector3(-this.x, -this.y, 0.0));
		}

		public override void WriteXml(XmlElement element)
		{
			element.SetAttribute("X", XmlConvert.ToString(this.x));
			element.SetAttribute("Y", XmlConvert.ToString(this.y));
		}

		public override void LoadXml(XmlElement element)
		{
			this.x = XmlConvert.ToDouble(element.GetAttribute("X"));
			this.y = XmlConvert.ToDouble(element.GetAttribute("Y"));
		}
	}
}
