using System;
using System.Globalization;
using System.Xml;

using Engine.Resources;
using tangible.Melvivio.Scene;

namespace Encoding {
	internal partial class SolFile {

		private const string HeaderElement = "project";

		/// <summary>
		/// The header after the version bytes: which program and version wrote the file.
		/// </summary>
		private static string HeaderXml() {
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement(HeaderElement);
			root.SetAttribute("application", "Melvivio Studio");
			root.SetAttribute("version", typeof(SolFile).Assembly.GetName().Version.ToString());
			doc.AppendChild(root);
			return doc.OuterXml;
		}

		/// <summary>
		/// A header that is not the project element refuses the file.
		/// </summary>
		private static void ReadHeader(string xml) {
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(xml);
			if (doc.DocumentElement.Name != HeaderElement)
				throw (new Exception("Wrong File!"));
		}

		/// <summary>
		/// What Load reads back of a model: name, id, ModelProperties, the model's position and
		/// the coordinates and uniform scale of its first instance. A linked copy also names the
		/// model that owns its mesh (reference); that model comes before it in the group.
		/// </summary>
		private static string ModelXml(Model model) {
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("model");
			doc.AppendChild(root);
			AppendText(root, "name", model.Name);
			AppendText(root, "id", model.Reference);
			if (model.Links.Count > 0)
				AppendText(root, "reference", model.Links[0].SourceEntity.Owner.Reference);
			model.Properties.SaveToXmlNode(root);

			XmlElement position = doc.CreateElement("position");
			model.Coordinates.GetPositionOrOrigin().WriteXml(position);
			root.AppendChild(position);

			EntityInstance instance = model.Instances[0];
			XmlElement coordinates = doc.CreateElement("coordinates");
			instance.Coordinates.Primitive.WriteXml(coordinates);
			root.AppendChild(coordinates);
			AppendText(root, "scale", instance.Scale.X.ToString("R", CultureInfo.InvariantCulture));
			return doc.OuterXml;
		}

		private static void AppendText(XmlElement parent, string name, string text) {
			XmlElement element = parent.OwnerDocument.CreateElement(name);
			element.InnerText = text;
			parent.AppendChild(element);
		}

	}

}
