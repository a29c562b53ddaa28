/*
 * Holds a model's wall thickness, support generator names, elevation flag and base plate flag, and
 * moves them to and from XML through XmlSerializer. The copy constructor and the parameterless
 * constructor set the same four serialized values, and Coordinates is neither copied nor
 * serialized. SaveToXmlNode writes into a scratch document and grafts the result under a node of
 * another tree, while LoadFromXmlNode turns such a node back into an instance.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace tangible.Melvivio {
    [Serializable]
    public class ModelProperties {
        public ModelProperties(ModelProperties copyValuesFrom) {
            WallThickness = copyValuesFrom.WallThickness;
            // A new list is made so that adding or removing generators on one instance leaves the
            // other unchanged.
            SupportGenerators = new List<String>(copyValuesFrom.SupportGenerators);
            Elevated = copyValuesFrom.Elevated;
            HasBasePlate = copyValuesFrom.HasBasePlate;
        }
        public ModelProperties() {
            WallThickness = Encoding.ModelDefaults.DefaultWallThickness;
            SupportGenerators = new List<String>();
            Elevated = true;
            HasBasePlate = false;
        }

        private double wallThickness;
        public double WallThickness {
            get { return wallThickness; }
            set { wallThickness = value; }
        }

        private List<string> supportGenerators;
        public List<string> SupportGenerators {
            get { return supportGenerators; }
            set { supportGenerators = value; }
        }

        private bool elevated;
        public bool Elevated {
            get { return elevated; }
            set { elevated = value; }
        }

        private bool hasBasePlate;
        public bool HasBasePlate {
            get { return hasBasePlate; }
            set { hasBasePlate = value; }
        }

        private PELRIVIK.Core.Coordinates coordinates;
        /// <summary>
        /// Left out of XML, so a loaded instance keeps the default value.
        /// </summary>
        [XmlIgnore]
        internal PELRIVIK.Core.Coordinates Coordinates {
            get { return coordinates; }
            set { coordinates = value; }
        }

        //
        // XML serialization
        public void SaveToXmlNode(XmlNode RootNode) {
            // The navigator's writer builds nodes straight into this empty scratch document.
            XmlDocument Dummy = new XmlDocument();

            using (System.Xml.XmlWriter XmlWriter = Dummy.CreateNavigator().AppendChild()) {
                Type ModelPropertiesType = typeof(ModelProperties);
                XmlSerializer Serializer = new XmlSerializer(ModelPropertiesType);
                Serializer.Serialize(XmlWriter, this);
            }
            // A node belongs to one document, so the element is imported (deeply) into RootNode's
            // owner before appending; RootNode must therefore have an owner document.
            RootNode.AppendChild(RootNode.OwnerDocument.ImportNode(Dummy.DocumentElement, true));
        }
        public static ModelProperties LoadFromXmlNode(XmlNode RootNode) {
            Type ModelPropertiesType = typeof(ModelProperties);
            XmlSerializer Serializer = new XmlSerializer(ModelPropertiesType);
            // Parses the node's own outer XML, so the node passed in must be the serialized
            // element itself, not its parent.
            string XmlDocument = RootNode.OuterXml;
            System.IO.StringReader StringReader = new System.IO.StringReader(XmlDocument);
            XmlReader XmlReader = XmlReader.Create(StringReader);
            return Serializer.Deserialize(XmlReader) as ModelProperties;
        }
    }
}
