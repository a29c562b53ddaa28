using System.Xml;

namespace App.Geometry
{
	/// <summary>
	/// A value that writes itself into, and reads itself back from, the element it is given.
	/// </summary>
	public interface IXmlPersistable
	{
		void WriteXml(XmlElement element);

		void LoadXml(XmlElement element);
	}
}
