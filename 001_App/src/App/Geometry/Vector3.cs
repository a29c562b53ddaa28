using System;
using System.Xml;

namespace App.Geometry
{
	/// <summary>
	/// A mutable point or direction. W is the homogeneous coordinate, 1 unless set; only the
	/// matrix products read or write it.
	/// </summary>
	public class Vector3 : CoordinatePrimitive2
	{
		private double x;

		private double y;

		private double z;

		private double w = 1.0;

		private int groupId;

		public Vector3()
		{
		}

		/// <summary>
		/// All three coordinates take the same value, so Vector3(1) is a unit scale.
		/// </summary>
		public Vector3(double value)
		{
			this.x = value;
			this.y = value;
			this.z = value;
		}

		public Vector3(double X, double Y, double Z)
		{
			this.x = X;
			this.y = Y;
			this.z = Z;
		}

		public Vector3(double X, double Y, double Z, double W)
		{
			this.x = X;
			this.y = Y;
			this.z = Z;
			this.w = W;
		}

		public Vector3(Vector3 source)
		{
			this.x = source.x;
			this.y = source.y;
			this.z = source.z;
			this.w = source.w;
			this.groupId = source.groupId;
		}

		public double X
		{
			get
			{
				return this.x;
			}
			set
			{
				this.x = value;
			}
		}

		public double Y
		{
			get
			{
				return this.y;
			}
			set
			{
				this.y = value;
			}
		}

		public double Z
		{
			get
			{
				return this.z;
			}
			set
			{
				this.z = value;
			}
		}

		public double W
		{
			get
			{
				return this.w;
			}
			set
			{
				this.w = value;
			}
		}

		/// <summary>
		/// The smoothing group a mesh vertex belongs to.
		/// </summary>
		public int GroupId
		{
			get
			{
				return this.groupId;
			}
			set
			{
				this.groupId = value;
			}
		}

		public double Length
		{
			get
			{
				return Math.Sqrt(this.x * this.x + this.y * this.y + this.z * this.z);
			}
		}

		/// <summary>
		/// Copies X, Y and Z from source into this instance.
		/// </summary>
		public void Set(Vector3 source)
		{
			this.x = source.x;
			this.y = source.y;
			this.z = source.z;
		}

		public double Dot(Vector3 other)
		{
			return this.x * other.x + this.y * other.y + this.z * other.z;
		}

		/// <summary>
		/// This instance becomes a × b.
		/// </summary>
		public void Cross(Vector3 a, Vector3 b)
		{
			double cx = a.y * b.z - a.z * b.y;
			double cy = a.z * b.x - a.x * b.z;
			double cz = a.x * b.y - a.y * b.x;
			this.x = cx;
			this.y = cy;
			this.z = cz;
		}

		/// <summary>
		/// Scales this instance to length 1. A zero vector is left unchanged.
		/// </summary>
		public void Normalize()
		{
			double length = this.Length;
			if (length == 0.0)
			{
				return;
			}
			this.x /= length;
			this.y /= length;
			this.z /= length;
		}

		/// <summary>
		/// Returns a unit-length copy and leaves this instance unchanged.
		/// </summary>
		public Vector3 Normalized()
		{
			Vector3 result = new Vector3(this.x, this.y, this.z);
			result.Normalize();
			return result;
		}

		/// <summary>
		/// The signed distance of this point from the plane through planePoint with normal
		/// planeNormal, in units of the normal's length. Positive is the side the normal points to.
		/// </summary>
		public double DistanceToPlane(Vector3 planePoint, Vector3 planeNormal)
		{
			return (this.x - planePoint.x) * planeNormal.x + (this.y - planePoint.y) * planeNormal.y + (this.z - planePoint.z) * planeNormal.z;
		}

		public static Vector3 Add(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 Subtract(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 Multiply(Vector3 v, double factor)
		{
			return new Vector3(v.x * factor, v.y * factor, v.z * factor);
		}

		/// <summary>
		/// The product of two vectors is their cross product a × b.
		/// </summary>
		public static Vector3 Multiply(Vector3 a, Vector3 b)
		{
			Vector3 result = new Vector3();
			result.Cross(a, b);
			return result;
		}

		/// <summary>
		/// Transforms (X, Y, Z, W) by m as OpenGL does with a column vector, m·v; m is read in
		/// OpenGL's column-major order, so result[i] = Σ m[j, i]·v[j].
		/// </summary>
		public static Vector3 Multiply(Matrix4 m, Vector3 v)
		{
			double[] c = new double[] { v.x, v.y, v.z, v.w };
			double[] r = new double[4];
			for (int i = 0; i < 4; i++)
			{
				r[i] = m[0, i] * c[0] + m[1, i] * c[1] + m[2, i] * c[2] + m[3, i] * c[3];
			}
			return new Vector3(r[0], r[1], r[2], r[3]);
		}

		/// <summary>
		/// Transforms (X, Y, Z, W) with m's indices taken the other way round: result[i] =
		/// Σ m[i, j]·v[j]. Multiply(v, m.Transpose()) equals Multiply(m, v).
		/// </summary>
		public static Vector3 Multiply(Vector3 v, Matrix4 m)
		{
			double[] c = new double[] { v.x, v.y, v.z, v.w };
			double[] r = new double[4];
			for (int i = 0; i < 4; i++)
			{
				r[i] = m[i, 0] * c[0] + m[i, 1] * c[1] + m[i, 2] * c[2] + m[i, 3] * c[3];
			}
			return new Vector3(r[0], r[1], r[2], r[3]);
		}

		public static Vector3 Divide(Vector3 v, double divisor)
		{
			return new Vector3(v.x / divisor, v.y / divisor, v.z / divisor);
		}

		public static Vector3 Negate(Vector3 v)
		{
			return new Vector3(-v.x, -v.y, -v.z);
		}

		/// <summary>
		/// True when both are null or X, Y and Z are exactly equal. W and GroupId are not
		/// compared.
		/// </summary>
		public static bool AreEqual(Vector3 a, Vector3 b)
		{
			if (object.ReferenceEquals(a, b))
			{
				return true;
			}
			if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
			{
				return false;
			}
			return a.x == b.x && a.y == b.y && a.z == b.z;
		}

		public static bool operator ==(Vector3 a, Vector3 b)
		{
			return Vector3.AreEqual(a, b);
		}

		public static bool operator !=(Vector3 a, Vector3 b)
		{
			return !Vector3.AreEqual(a, b);
		}

		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return Vector3.Add(a, b);
		}

		public static Vector3 operator *(double factor, Vector3 v)
		{
			return Vector3.Multiply(v, factor);
		}

		/// <summary>
		/// The translation to this point.
		/// </summary>
		public override Matrix4 ToMatrix()
		{
			return Matrix4.FromTranslation(this);
		}

		public override Matrix4 ToInverse()
		{
			return Matrix4.FromTranslation(Vector3.Negate(this));
		}

		public override string ToString()
		{
			return "(" + this.x.ToString() + ", " + this.y.ToString() + ", " + this.z.ToString() + ")";
		}

		/// <summary>
		/// The coordinates are stored as the attributes X, Y and Z of element itself, so a Vector3
		/// element has no child nodes.
		/// </summary>
		public override void WriteXml(XmlElement element)
		{
			element.SetAttribute("X", XmlConvert.ToString(this.x));
			element.SetAttribute("Y", XmlConvert.ToString(this.y));
			element.SetAttribute("Z", XmlConvert.ToString(this.z));
		}

		public override void LoadXml(XmlElement element)
		{
			this.x = XmlConvert.ToDouble(element.GetAttribute("X"));
			this.y = XmlConvert.ToDouble(element.GetAttribute("Y"));
			this.z = XmlConvert.ToDouble(element.GetAttribute("Z"));
		}
	}
}
