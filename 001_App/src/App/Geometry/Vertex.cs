/*
 * Mesh vertex holding a point, a normal, texture coordinates and a smoothing group, with each
 * object field starting as a fresh instance. WriteXml emits Point, Normal and Texture children and
 * skips Normal or Texture when it is null. LoadXml reads the first element of each name back into
 * the existing objects.
 */
using System.ComponentModel;

using System.Xml;

namespace App.Geometry
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	internal partial class Vertex : IXmlPersistable
	{
		private Vector3 point = new Vector3();

		private Vector3 normal = new Vector3();

		private TexCoord texture = new TexCoord();

		public int SmoothingGroup;

		public Vector3 Normal
		{
			get
			{
				return this.normal;
			}
			set
			{
				this.normal = value;
			}
		}

		public Vertex(ElementWrapper h)
		{
			h.ApplyTo(this);
		}

		public Vertex()
		{
		}

		/// <summary>
		/// A null normal leaves the default normal instance in place; the texture is stored as
		/// passed.
		/// </summary>
		public Vertex(Vector3 point, Vector3 normal, TexCoord texture, int smoothinggroup)
		{
			this.Point = new Vector3(point);
			if (normal != null)
			{
				this.Normal = new Vector3(normal);
			}
			this.Texture = texture;
			this.SmoothingGroup = smoothinggroup;
		}

		public Vertex(bool ignorethis)
		{
			this.Point = new Vector3();
			this.Normal = new Vector3();
			this.Texture = new TexCoord();
		}

		public void WriteXml(XmlElement element)
		{
			XmlElement newChild = element.OwnerDocument.CreateElement("Point");
			this.Point.WriteXml(newChild);
			element.AppendChild(newChild);
			if (this.Normal != null)
			{
				XmlElement newChild2 = element.OwnerDocument.CreateElement("Normal");
				this.Normal.WriteXml(newChild2);
				element.AppendChild(newChild2);
			}
			if (this.Texture != null)
			{
				XmlElement newChild3 = element.OwnerDocument.CreateElement("Texture");
				this.Texture.WriteXml(newChild3);
				element.AppendChild(newChild3);
			}
		}

		/// <summary>
		/// Loads into the instances already held by Point, Normal and Texture rather than creating
		/// new ones.
		/// </summary>
		public void LoadXml(XmlElement element)
		{
			XmlElement v = (XmlElement)element.GetElementsByTagName("Point")[0];
			this.Point.LoadXml(v);
			XmlElement v2 = (XmlElement)element.GetElementsByTagName("Normal")[0];
			this.Normal.LoadXml(v2);
			XmlElement texElement = (XmlElement)element.GetElementsByTagName("Texture")[0];
			this.Texture.LoadXml(texElement);
		}
	}
}
