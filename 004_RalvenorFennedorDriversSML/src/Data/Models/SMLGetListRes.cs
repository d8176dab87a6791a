/*
 * Holds the fields of a get-list response so XmlSerializer can map it to and from an
 * SML_GetListRes element: octet strings as hex text, the two times as nested SMLTime elements and
 * the values as SMLListEntry items. Each setter stores the value and then passes the property name
 * to NotifyOfPropertyChange.
 */
using System;
using System.Xml.Serialization;

namespace Ralvenor.Fennedor.Drivers.SML.Data.Models
{
    /// <summary>
    /// SMLGetListRes. Counterpart of the wire SML_GetListRes; serverId and valList are mandatory
    /// on encode.
    /// </summary>
    [XmlType(Namespace = "http://www.sym2.org", TypeName = "SML_GetList.Res")]
    [XmlRoot("SML_GetListRes")]
    [Serializable]
    public class SMLGetListRes : SMLDataResponse
    {
        #region Display values

        /// <summary>
        /// This is excluded from the XML and rebuilt on every read. It only supplies the label
        /// shown for this response type.
        /// </summary>
        [XmlIgnore]
        public override NamedValue NValResponse
        {
            get { return new NamedValue("Response", "SMLGetListRes"); }
        }

        #endregion

        #region XML elements

        private byte[] _clientId;
        /// <summary>
        /// Each byte is written as two hex digits, and a null array produces no element.
        /// </summary>
        [XmlElement(DataType = "hexBinary")]
        public byte[] clientId
        {
            get { return _clientId; }
            set
            {
                _clientId = value;
                this.NotifyOfPropertyChange("clientId");
            }
        }

        [XmlElement(DataType = "hexBinary")]
        public byte[] serverId
        {
            get { return _serverId; }
            set
            {
                _serverId = value;
                this.NotifyOfPropertyChange("serverId");
            }
        }

        private byte[] _listName;
        [XmlElement(DataType = "hexBinary")]
        public byte[] listName
        {
            get { return _listName; }
            set
            {
                _listName = value;
                this.NotifyOfPropertyChange("listName");
            }
        }

        private SMLTime _actSensorTime;
        /// <summary>
        /// With no XmlElement attribute, this becomes an element named actSensorTime whose content
        /// follows SMLTime's own serialization. A null value leaves the element out.
        /// </summary>
        public SMLTime actSensorTime
        {
            get { return _actSensorTime; }
            set
            {
                _actSensorTime = value;
                this.NotifyOfPropertyChange("actSensorTime");
            }
        }

        /// <summary>
        /// The entries sit inside one wrapper element named valList. Because IsNullable is false, a
        /// null entry is written as no element instead of a nil one.
        /// </summary>
        private SMLListEntry[] _valList;
        /// <summary>
        /// Each entry becomes a valListEntry element.
        /// </summary>
        [XmlArrayItem("valListEntry", IsNullable = false)]
        public SMLListEntry[] valList
        {
            get { return _valList; }
            set
            {
                _valList = value;
                this.NotifyOfPropertyChange("valList");
            }
        }

        private byte[] _listSignature;
        /// <summary>
        /// The signature bytes are written as hex like the ids, and the element is absent when the
        /// array is null.
        /// </summary>
        [XmlElement(DataType = "hexBinary")]
        public byte[] listSignature
        {
            get { return _listSignature; }
            set
            {
                _listSignature = value;
                this.NotifyOfPropertyChange("listSignature");
            }
        }

        private SMLTime _actGatewayTime;
        public SMLTime actGatewayTime
        {
            get { return _actGatewayTime; }
            set
            {
                _actGatewayTime = value;
                this.NotifyOfPropertyChange("actGatewayTime");
            }
        }

        #endregion
    }
}
