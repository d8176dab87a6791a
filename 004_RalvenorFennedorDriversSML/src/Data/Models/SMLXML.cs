/*
 * Root wrapper types for XML output. SMLXML104 is the document root, in a fixed namespace with a
 * schemaLocation attribute and one body. SMLXMLBodyV104 holds either an SMLFile or an SMLMessage
 * as its single item.
 */
using System;
using System.Xml.Serialization;

namespace Ralvenor.Fennedor.Drivers.SML.Data.Models
{
    [Serializable]
    [XmlType(Namespace = "http://www.sym2.org")]
    [XmlRoot(ElementName = "SML_XML_Body_V_1_04")]
    public class SMLXMLBodyV104 : SMLDataBase
    {
        private object _item;

        /// <summary>
        /// XmlSerializer needs a parameterless constructor to create the body when reading XML.
        /// </summary>
        public SMLXMLBodyV104()
        {
        }

        public SMLXMLBodyV104(SMLFile smlFile)
        {
            // The constructors assign the field directly, so no change notification is raised.
            this._item = smlFile;
        }

        public SMLXMLBodyV104(SMLMessage smlMessage)
        {
            this._item = smlMessage;
        }

        /// <summary>
        /// XmlSerializer picks the element name from the item's runtime type: smlFile for SMLFile
        /// and smlMessage for SMLMessage. An item of any other type cannot be serialized.
        /// </summary>
        [XmlElement("smlFile", typeof(SMLFile))]
        [XmlElement("smlMessage", typeof(SMLMessage))]
        public object Item
        {
            get { return _item; }
            set
            {
                _item = value;
                NotifyOfPropertyChange("Item");
            }
        }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.sym2.org")]
    [XmlRoot(Namespace = "http://www.sym2.org", IsNullable = false, ElementName = "SML_XML_1_04")]
    public class SMLXML104 : SMLDataBase
    {
        /// <summary>
        /// Placed in the XML Schema instance namespace, this attribute points readers at sml.xsd
        /// for the sym2 namespace.
        /// </summary>
        [XmlAttribute(Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
        public string schemaLocation = "http://www.sym2.org sml.xsd";

        private SMLXMLBodyV104 _smlXmlBody;

        public SMLXML104()
        {
        }

        public SMLXML104(SMLXMLBodyV104 smlXmlBody)
        {
            // Assigning the field directly means no change notification is raised for the initial
            // body.
            this._smlXmlBody = smlXmlBody;
        }

        public SMLXMLBodyV104 smlXmlBody
        {
            get { return _smlXmlBody; }
            set
            {
                _smlXmlBody = value;
                NotifyOfPropertyChange("smlXmlBody");
            }
        }
    }
}
