/*
 * Holds a profile pack request for XML serialization. It has the same set of fields as
 * SMLGetProfileListReq: server id, username, password, a rawdata flag, a time window, the
 * parameter tree path, the object list and dasDetails. Only the XML type and root names and the
 * display label differ. Each data property assigns its value and then calls NotifyOfPropertyChange
 * with its own name, in that order, so a listener reads the updated value. No field is checked or
 * derived from another.
 */
using System;
using System.Xml.Serialization;

namespace Ralvenor.Fennedor.Drivers.SML.Data.Models
{
    /// <summary>
    /// SMLGetProfilePackReq.
    /// </summary>
    [XmlType(Namespace = "http://www.sym2.org", TypeName = "SML_GetProfilePack.Req")]
    [XmlRoot("SML_GetProfilePackReq")]
    [Serializable]
    public class SMLGetProfilePackReq : SMLDataRequest
    {
        #region Display values

        /// <summary>
        /// Getter only, so it stays out of the XML; it gives the request name for display.
        /// </summary>
        public override NamedValue NValRequest
        {
            get { return new NamedValue("Request", "SMLGetProfilePackReq"); }
        }

        #endregion

        #region XML elements

        [XmlElement(DataType = "hexBinary")]
        public byte[] serverId
        {
            // Reads the same backing field that the setter assigns; nothing is copied, so the
            // caller and this object share the array.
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

        private bool? _withRawdata;
        /// <summary>
        /// Nullable so that not given, true and false are three separate states.
        /// </summary>
        public bool? withRawdata
        {
            get { return _withRawdata; }
            set
            {
                _withRawdata = value;
                this.NotifyOfPropertyChange("withRawdata");
            }
        }

        private SMLTime _beginTime;
        /// <summary>
        /// Stored as given; no ordering against endTime is enforced.
        /// </summary>
        public SMLTime beginTime
        {
            get { return _beginTime; }
            set
            {
                _beginTime = value;
                this.NotifyOfPropertyChange("beginTime");
            }
        }

        private SMLTime _endTime;
        public SMLTime endTime
        {
            get { return _endTime; }
            set
            {
                _endTime = value;
                this.NotifyOfPropertyChange("endTime");
            }
        }

        private byte[][] _parameterTreePath;
        /// <summary>
        /// One hex path_Entry element per inner array; null entries are not written as nil.
        /// </summary>
        [XmlArrayItem("path_Entry", DataType = "hexBinary", IsNullable = false)]
        public byte[][] parameterTreePath
        {
            get { return _parameterTreePath; }
            set
            {
                _parameterTreePath = value;
                this.NotifyOfPropertyChange("parameterTreePath");
            }
        }

        private byte[][] _object_List;
        /// <summary>
        /// One hex object_List_Entry element per inner array; an empty array gives an empty list
        /// element.
        /// </summary>
        [XmlArrayItem("object_List_Entry", DataType = "hexBinary", IsNullable = false)]
        public byte[][] object_List
        {
            get { return _object_List; }
            set
            {
                _object_List = value;
                this.NotifyOfPropertyChange("object_List");
            }
        }

        private SMLTree _dasDetails;
        /// <summary>
        /// Mapped through SMLTree's own XML attributes, under the element name dasDetails.
        /// </summary>
        public SMLTree dasDetails
        {
            get { return _dasDetails; }
            set
            {
                _dasDetails = value;
                this.NotifyOfPropertyChange("dasDetails");
            }
        }

        #endregion
    }
}
