using System;
using System.Xml;

namespace App.Geometry
{
	/// <summary>
	/// Rotations in radians about the X, Y and Z axes, right-handed (counter-clockwise when the
	/// axis points at the viewer).
	/// </summary>
	public class Angles2 : CoordinatePrimitive2
	{
		private double x;

		private double y;

		private double z;

		private ShaderKind order;

		public Angles2()
		{
		}

		public Angles2(double X, double Y, double Z, ShaderKind Order)
		{
			this.x = X;
			this.y = Y;
			this.z = Z;
			this.order = Order;
		}

		public Angles2(Angles2 source)
		{
			this.x = source.x;
			this.y = source.y;
			this.z = source.z;
			this.order = source.order;
		}

		public double X
		{
			get { return this.x; }
			set { this.x = value; }
		}

		public double Y
		{
			get { return this.y; }
			set { this.y = value; }
		}

		public double Z
		{
			get { return this.z; }
			set { this.z = value; }
		}

		public static Angles2 operator +(Angles2 a, Angles2 b)
		{
			return new Angles2(a.x + b.x, a.y + b.y, a.z + b.z, a.order);
		}

		public static Angles2 operator *(double factor, Angles2 a)
		{
			return new Angles2(factor * a.x, factor * a.y, factor * a.z, a.order);
		}

		/// <summary>
		/// The rotation Rz·Ry·Rx, so a point is turned about X first.
		/// </summary>
		public override Matrix4 ToMatrix()
		{
			double cx = Math.Cos(this.x);
			double sx = Math.Sin(this.x);
			double cy = Math.Cos(this.y);
			double sy = Math.Sin(this.y);
			double cz = Math.Cos(this.z);
			double sz = Math.Sin(this.z);
			Matrix4 m = new Matrix4(1.0);
			// Column 0 is the image of the X axis, column 1 of Y and column 2 of Z.
			m[0, 0] = cy * cz;
			m[0, 1] = cy * sz;
			m[0, 2] = -sy;
			m[1, 0] = sx * sy * cz - cx * sz;
			m[1, 1] = sx * sy * sz + cx * cz;
			m[1, 2] = sx * cy;
			m[2, 0] = cx * sy * cz + sx * sz;
			m[2, 1] = cx * sy * sz - sx * cz;
			m[2, 2] = cx * cy;
			return m;
		}

		/// <summary>
		/// A rotation's inverse is its transpose.
		/// </summary>
		public override Matrix4 ToInverse()
		{
			return this.ToMatrix().Transpose();
		}

		/// <summary>
		/// The angles go into one child element Angles with attributes X, Y and Z, so the element
		/// ends up with one child node.
		/// </summary>
		public override void WriteXml(XmlElement element)
		{
			XmlElement child = element.OwnerDocument.CreateElement("Angles");
			child.SetAttribute("X", XmlConvert.ToString(this.x));
			child.SetAttribute("Y", XmlConvert.ToString(this.y));
			child.SetAttribute("Z", XmlConvert.ToString(this.z));
			element.AppendChild(child);
		}

		/// <summary>
		/// Reads the first Angles element below element.
		/// </summary>
		public override void LoadXml(XmlElement element)
		{
			XmlElement child = (XmlElement)element.GetElementsByTagName("Angles")[0];
			this.x = XmlConvert.ToDouble(child.GetAttribute("X"));
			this.y = XmlConvert.ToDouble(child.GetAttribute("Y"));
			this.z = XmlConvert.ToDouble(child.GetAttribute("Z"));
		}
	}
}
