/*
 * Saves and loads a set of models as one gzip stream. The stream holds three ASCII magic bytes,
 * four version bytes and a length-prefixed header string. Each model then follows as a
 * length-prefixed XML record, with its mesh in binary when the model has a source. Load rejects
 * other magic and any newer version, then reads records until the stream ends. A record with a
 * reference becomes a copy of the already loaded model with that reference and shares its mesh
 * instead of reading one.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;

using Animation;
using Engine.Resources;
using App.Geometry;
using tangible;
using tangible.Melvivio;
using tangible.Melvivio.Scene;

namespace Encoding {
	internal partial class SolFile {

		internal const string Extension = ".sol";

		private const string Magic = "SOL";

		/// <summary>
		/// Written as four single bytes, so each component has to stay within 0 to 255.
		/// </summary>
		private static readonly Version FormatVersion;

		static SolFile() {
			string v = "1.0.0.1";
			FormatVersion = new Version(v);
		}

		internal static void Save(string path, NodeGroup models) {
			using (FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write)) {
				using (GZipStream zip = new GZipStream(file, CompressionMode.Compress)) {
					BinaryWriter writer = new BinaryWriter(zip);

					writer.Write(System.Text.Encoding.ASCII.GetBytes(Magic), 0, 3);
					// Magic and version are written raw without a length prefix, so Load reads
					// back exactly three and four bytes.
					writer.Write(new byte[] { (byte)FormatVersion.Major, (byte)FormatVersion.Minor, (byte)FormatVersion.Build, (byte)FormatVersion.Revision }, 0, 4);
					writer.Write(HeaderXml());

					foreach (object item in models) {
						Model model = item as Model;
						if (model != null) {
							writer.Write(ModelXml(model));
							// The stream stays aligned only while a mesh is written for exactly
							// those records that Load reads one for, which are the models that
							// have no instances once created.
							if (model.Sources.Count > 0) ((ObjGeometry)model.Sources[0]).Save(writer, false);
						}
					}

				}
			}
		}

		internal static void Load(string path, NodeGroup models) {
			using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read)) {
				using (GZipStream zip = new GZipStream(file, CompressionMode.Decompress)) {
					BinaryReader reader;

					try {
					reader = new BinaryReader(zip);

					byte[] magic = new byte[3];
					reader.Read(magic, 0, magic.Length);
					if (System.Text.Encoding.ASCII.GetString(magic) != Magic)
						throw (new Exception("Wrong File!"));

					byte[] versionBytes = new byte[4];
					reader.Read(versionBytes, 0, versionBytes.Length);
					Version v = new Version(versionBytes[0], versionBytes[1], versionBytes[2], versionBytes[3]);
					if (v > FormatVersion)
						throw (new Exception("Unknown File Version!"));

					ReadHeader(reader.ReadString());

					// This ends only through an exception. End of stream is the normal exit. Any
					// other error goes to the caller, with the models added so far kept.
					while (true) {
						string xml = reader.ReadString();
						XmlDocument doc = new XmlDocument();
						// With no resolver, a record cannot pull in external entities or DTDs.
						doc.XmlResolver = null;
						doc.LoadXml(xml);

						Model model = null;
						if (doc.SelectSingleNode("//reference") != null) {
							string reference = doc.SelectSingleNode("//reference").InnerText;
							foreach (SceneNode surface in models) {
								if (surface.Reference == reference) {
									model = new Model(surface, true);
									break;
								}
							}
						}
						else model = new Model();
						// A copy whose model is not among them has no mesh to link to and is left out.
						if (model == null)
							continue;

						// A missing name or id node throws here, and the exception reaches the
						// caller with earlier models already added.
						model.Name = doc.SelectSingleNode("//name").InnerText;
						model.Properties = ModelProperties.LoadFromXmlNode(doc.SelectSingleNode("//ModelProperties"));
						model.Reference = doc.SelectSingleNode("//id").InnerText;

						Vector3 position = new Vector3(0d);
						position.LoadXml(doc.SelectSingleNode("//position") as XmlElement);
						model.Coordinates = PELRIVIK.Core.Coordinates.Create(position);

						EntityInstance geometry;
						if (model.Instances.Count == 0) {
							geometry = model.CreateGeometry(model.Name);
							(geometry as ObjGeometry).ReadStream(reader); }
						else geometry = model.Instances[0];

						Pose pose = new Pose();
						pose.RotateFirst = true;
						pose.LoadXml(doc.SelectSingleNode("//coordinates") as XmlElement);
						geometry.Coordinates = PELRIVIK.Core.Coordinates.Create(pose);
						geometry.Material = model.Material;
						// Added before the next record is read, so a later copy can find this
						// model by its reference; a copy therefore has to come after its source in
						// the file.
						models.Add(new Canvas2[] { model });
						if (model.Links.Count == 0)
							model.Render(new Canvas(null, Matrix4.Identity(), null) { Viewport = new System.Drawing.Rectangle(0, 0, 0, 0) });
						else {
							// A linked copy is rendered with its source's scale set to 1, and that
							// scale is put back afterwards.
							Vector3 scale = model.Links[0].SourceEntity.Scale; model.Links[0].SourceEntity.Scale = new Vector3(1d);
							model.Render(new Canvas(null, Matrix4.Identity(), null) { Viewport = new System.Drawing.Rectangle(0, 0, 0, 0) });
							model.Links[0].SourceEntity.Scale = scale; }
						// Parsed with the invariant culture, so a scale such as 1.5 reads the same
						// under any locale; the one value sets all three axes.
						geometry.Scale = new Vector3(Double.Parse(doc.SelectSingleNode("//scale").InnerText, System.Globalization.CultureInfo.InvariantCulture));
					}

					} catch (EndOfStreamException) {
					}
				}
			}
		}

	}

}
