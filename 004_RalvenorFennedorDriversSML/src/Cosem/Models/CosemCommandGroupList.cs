/*
 * XML-serializable description of a list of COSEM command groups. Name, header and list type are
 * written as attributes, and each group as a repeated CosemCommandGroups element. The attribute
 * setters raise change notifications through CosemCmdBase.
 */
using System;
using System.Xml.Serialization;

namespace Ralvenor.Fennedor.Drivers.SML.Cosem.Models
{
    [Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://tempuri.org/XMLSchema.xsd")]
    [XmlRootAttribute(Namespace = "http://tempuri.org/XMLSchema.xsd", IsNullable = false)]
    public class CosemCommandGroupList : CosemCmdBase
    {
        private CosemCommandGroup[] _CosemCommandGroups;
        private string _Name;
        private string _Header;
        private ListTypes _ListType;

        public CosemCommandGroupList()
        {
        }

        /// <summary>
        /// Replacing the array raises no property-change notification, unlike the attribute
        /// properties.
        /// </summary>
        [XmlElement("CosemCommandGroups")]
        public CosemCommandGroup[] CosemCommandGroups
        {
            get { return this._CosemCommandGroups; }
            set { this._CosemCommandGroups = value; }
        }

        [XmlAttributeAttribute()]
        public string Header
        {
            get { return this._Header; }
            set
            {
                this._Header = value;
                NotifyOfPropertyChange("Header");
            }
        }

        [XmlAttributeAttribute()]
        public string Name
        {
            get { return this._Name; }
            set
            {
                this._Name = value;
                NotifyOfPropertyChange("Name");
            }
        }

        /// <summary>
        /// Serialized as an attribute holding the enum member's name.
        /// </summary>
        [XmlAttributeAttribute()]
        public ListTypes ListType
        {
            get { return this._ListType; }
            set
            {
                this._ListType = value;
                NotifyOfPropertyChange("ListType");
            }
        }
    }
}
