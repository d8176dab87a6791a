/*
 * Holds the fields of a get-list request as byte arrays so XmlSerializer can map it to and from an
 * SML_GetListReq element. Each setter stores the value and then passes the property name to
 * NotifyOfPropertyChange, so bound views see edits.
 */
using System;
using System.Xml.Serialization;

namespace Ralvenor.Fennedor.Drivers.SML.Data.Models
{
    /// <summary>
    /// SMLGetListReq. Counterpart of the wire SML_GetListReq; clientId is mandatory on encode.
    /// </summary>
    [XmlType(Namespace = "http://www.sym2.org", TypeName = "SML_GetList.Req")]
    [XmlRoot("SML_GetListReq")]
    [Serializable]
    public class SMLGetListReq : SMLDataRequest
    {
        #region Display values

        /// <summary>
        /// This is built anew on each read and kept out of the XML. It only supplies the label
        /// shown for this request type.
        /// </summary>
        [XmlIgnore]
        public override NamedValue NValRequest
        {
            get { return new NamedValue("Request", "SMLGetListReq"); }
        }

        #endregion

        #region XML elements

        private byte[] _clientId;
        /// <summary>
        /// hexBinary writes each byte as two hex digits, so bytes 01 A2 become the text 01A2. A
        /// null array produces no element in the XML.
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

        [XmlElement(DataType = "hexBinary")]
        public byte[] username
        {
            get { return _username; }
            set
            {
                _username = value;
                this.NotifyOfPropertyChange("username");
            }
        }

        /// <summary>
        /// This is serialized like the other octet strings, so its bytes appear in the XML as hex
        /// text rather than as characters.
        /// </summary>
        [XmlElement(DataType = "hexBinary")]
        public byte[] password
        {
            get { return _password; }
            set
            {
                _password = value;
                this.NotifyOfPropertyChange("password");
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

        #endregion
    }
}
