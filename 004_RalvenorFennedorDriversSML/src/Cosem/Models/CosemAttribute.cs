using System;
using System.Xml.Serialization;

namespace Ralvenor.Fennedor.Drivers.SML.Cosem.Models
{
    /// <summary>
    /// One attribute or method of a COSEM object, read from an Attributes element of the
    /// command list. Its fields hold the values that are read, written or passed to the method.
    /// </summary>
    [Serializable()]
    [XmlType(Namespace = "http://tempuri.org/XMLSchema.xsd")]
    public class CosemAttribute : CosemCmdBase
    {
        private CosemField[] _Fields;
        private byte _Id;
        private string _Header;
        private bool _IsMethod;
        private AccessTypes _Access;

        public CosemAttribute()
        {
        }

        /// <summary>
        /// Each Fields element in the XML becomes one entry in this array.
        /// </summary>
        [XmlElement("Fields")]
        public CosemField[] Fields
        {
            get { return this._Fields; }
            set
            {
                this._Fields = value;
                NotifyOfPropertyChange("Fields");
            }
        }

        /// <summary>
        /// The COSEM attribute id, or the method id when IsMethod is set.
        /// </summary>
        [XmlAttributeAttribute()]
        public byte Id
        {
            get { return this._Id; }
            set
            {
                this._Id = value;
                NotifyOfPropertyChange("Id");
            }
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
        public bool IsMethod
        {
            get { return this._IsMethod; }
            set
            {
                this._IsMethod = value;
                NotifyOfPropertyChange("IsMethod");
            }
        }

        [XmlAttributeAttribute()]
        public AccessTypes Access
        {
            get { return this._Access; }
            set
            {
                this._Access = value;
                NotifyOfPropertyChange("Access");
            }
        }
    }
}
