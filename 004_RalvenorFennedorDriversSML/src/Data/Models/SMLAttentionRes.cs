/*
 * Holds a server's attention response as an XML model: each setter stores its value, then raises
 * PropertyChanged under the property's own name, and the byte arrays are written as hexBinary
 * text.
 */
using System;
using System.Xml.Serialization;

namespace Ralvenor.Fennedor.Drivers.SML.Data.Models
{
    /// <summary>
    /// SMLAttentionRes. Counterpart of the wire SML_AttentionRes; attentionNo is the 6-byte
    /// attention number, e.g. 8181C7C7FE03.
    /// </summary>
    [XmlType(Namespace = "http://www.sym2.org", TypeName = "SML_Attention.Res")]
    [XmlRoot("SML_AttentionRes")]
    [Serializable]
    public class SMLAttentionRes : SMLDataResponse
    {
        #region Display values

        /// <summary>
        /// XmlIgnore keeps this display pair out of the XML; each read builds a new pair.
        /// </summary>
        [XmlIgnore]
        public override NamedValue NValResponse
        {
            get { return new NamedValue("Response", "SMLAttentionRes"); }
        }

        #endregion

        #region XML elements

        /// <summary>
        /// The backing field _serverId is declared by SMLDataResponse; declaring the property here
        /// fixes its place first in this element sequence.
        /// </summary>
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

        private byte[] _attentionNo;
        [XmlElement(DataType = "hexBinary")]
        public byte[] attentionNo
        {
            get { return _attentionNo; }
            set
            {
                _attentionNo = value;
                // The notice text must match the property name exactly, or bound views will not
                // refresh.
                this.NotifyOfPropertyChange("attentionNo");
            }
        }

        private string _attentionMsg;
        public string attentionMsg
        {
            get { return _attentionMsg; }
            set
            {
                _attentionMsg = value;
                this.NotifyOfPropertyChange("attentionMsg");
            }
        }

        private SMLTree _attentionDetails;
        /// <summary>
        /// XmlSerializer writes the tree as a nested element and leaves it out while it is null.
        /// </summary>
        public SMLTree attentionDetails
        {
            get { return _attentionDetails; }
            set
            {
                _attentionDetails = value;
                this.NotifyOfPropertyChange("attentionDetails");
            }
        }

        #endregion
    }
}
