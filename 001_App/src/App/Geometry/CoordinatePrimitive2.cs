using System.Xml;

namespace App.Geometry
{
	/// <summary>
	/// A placement a frame can be built from: ToMatrix gives the local-to-parent transform and
	/// ToInverse its inverse.
	/// </summary>
	public abstract class CoordinatePrimitive2 : IXmlPersistable
	{
		public abstract Matrix4 ToMatrix();

		public abstract Matrix4 ToInverse();

		/// <summary>
		/// Nothing is cached by the primitives, so there is nothing to rebuild.
		/// </summary>
		public virtual void Refresh()
		{
		}

		public abstract void WriteXml(XmlElement element);

		public abstract void LoadXml(XmlElement element);
	}
}
