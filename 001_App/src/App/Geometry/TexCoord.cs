/*
 * Holds a mutable U, V texture coordinate that is stored as U and V attributes on the given
 * element. AreEqual compares exactly, so values that differ only by floating-point rounding count
 * as different.
 */
using System.Xml;

namespace App.Geometry
{
	/// <summary>
	/// A texture coordinate pair.
	/// </summary>
	public class TexCoord : IXmlPersistable
	{
		private double u;

		private double v;

		/// <summary>
		/// Starts at (0, 0); LoadXml can then fill it from an element.
		/// </summary>
		public TexCoord()
		{
		}

		public TexCoord(double U, double V)
		{
			this.u = U;
			this.v = V;
		}

		public double U
		{
			get
			{
				return this.u;
			}
			set
			{
				this.u = value;
			}
		}

		public double V
		{
			get
			{
				return this.v;
			}
			set
			{
				this.v = value;
			}
		}

		/// <summary>
		/// True when both are null or U and V are exactly equal.
		/// </summary>
		public static bool AreEqual(TexCoord a, TexCoord b)
		{
			if (object.ReferenceEquals(a, b))
			{
				return true;
			}
			// This is reached only when the references differ, so a null on exactly one side means
			// unequal.
			if (a == null || b == null)
			{
				return false;
			}
			return a.u == b.u && a.v == b.v;
		}

		public void WriteXml(XmlElement element)
		{
			element.SetAttribute("U", XmlConvert.ToString(this.u));
			element.SetAttribute("V", XmlConvert.ToString(this.v));
		}

		public void LoadXml(XmlElement element)
		{
			this.u = XmlConvert.ToDouble(element.GetAttribute("U"));
			this.v = XmlConvert.ToDouble(element.GetAttribute("V"));
		}
	}
}
