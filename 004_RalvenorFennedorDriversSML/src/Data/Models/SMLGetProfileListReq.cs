/*
 * Holds a profile list request for XML serialization. It carries a server id, a username, a
 * password, an optional rawdata flag, a time window from beginTime to endTime, the parameter tree
 * path, a list of objects and an SMLTree of details. Every data property stores its value and then
 * calls NotifyOfPropertyChange with its own name. Values are kept exactly as given, so an endTime
 * before beginTime or an empty object list is not rejected here. NValRequest is the only display
 * value.
 */
using System;
using System.Xml.Serialization;

namespace Ralvenor.Fennedor.Drivers.SML.Data.Models
{
    /// <summary>
    /// SMLGetProfileListReq.
    /// </summary>
    [XmlType(Namespace = "http://www.sym2.org", TypeName = "SML_GetProfileList.Req")]
    [XmlRoot("SML_GetProfileListReq")]
    [Serializable]
    public class SMLGetProfileListReq : SMLDataRequest
    {
        #region Display values

        /// <summary>
        /// It has no setter, so XmlSerializer does not write it; it only names the request for
        /// display.
        /// </summary>
        public override NamedValue NValRequest
        {
            get { return new NamedValue("Request", "SMLGetProfileListReq"); }
        }

        #endregion

        #region XML elements

        [XmlElement(DataType = "hexBinary")]
        public byte[] serverId
        {
            get { return _serverId; }
            // The value is stored before the notification, so any handler that reads serverId
            // during the call sees the new bytes.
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
        /// Nullable, so leaving it unset stays distinct from an explicit false.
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
        /// Both ends of the window are SMLTime objects; they are stored by reference and never
        /// compared with each other here.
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
        /// Each path entry is written as one path_Entry element in hex; with IsNullable false, null
        /// entries are not written as nil elements.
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
        /// Same mapping as the path, except that each entry becomes an object_List_Entry element.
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
        /// Serialized through SMLTree's own mapping as an element named dasDetails.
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
