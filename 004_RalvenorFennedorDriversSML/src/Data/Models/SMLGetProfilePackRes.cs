/*
 * Holds the response to a profile pack request for XML serialization. It carries the server id,
 * actTime, regPeriod, a parameter tree path, a header list and a period list of profile object
 * entries, raw data and a profile signature. Each data property stores its value and then notifies
 * under its own name. The class only holds data: it does not relate header entries to period
 * entries, and its one display value is a fixed label.
 */
using System;
using System.Xml.Serialization;

namespace Ralvenor.Fennedor.Drivers.SML.Data.Models
{
    /// <summary>
    /// SMLGetProfilePackRes.
    /// </summary>
    [XmlType(Namespace = "http://www.sym2.org", TypeName = "SML_GetProfilePack.Res")]
    [XmlRoot("SML_GetProfilePackRes")]
    [Serializable]
    public class SMLGetProfilePackRes : SMLDataResponse
    {
        #region Display values

        /// <summary>
        /// Getter only, so XmlSerializer does not write it.
        /// </summary>
        public override NamedValue NValResponse
        {
            get { return new NamedValue("Response", "SMLGetProfilePackRes"); }
        }

        #endregion

        #region XML elements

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

        private SMLTime _actTime;
        public SMLTime actTime
        {
            get { return _actTime; }
            set
            {
                _actTime = value;
                this.NotifyOfPropertyChange("actTime");
            }
        }

        private uint? _regPeriod;
        /// <summary>
        /// Nullable, so a missing regPeriod is not confused with zero.
        /// </summary>
        public uint? regPeriod
        {
            get { return _regPeriod; }
            set
            {
                _regPeriod = value;
                this.NotifyOfPropertyChange("regPeriod");
            }
        }

        private byte[][] _parameterTreePath;
        /// <summary>
        /// Written as path_Entry hex elements; null entries are not written as nil.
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

        private SMLProfObjHeaderEntry[] _header_List;
        /// <summary>
        /// Each SMLProfObjHeaderEntry becomes a header_List_Entry element through its own XML
        /// mapping.
        /// </summary>
        [XmlArrayItem("header_List_Entry", IsNullable = false)]
        public SMLProfObjHeaderEntry[] header_List
        {
            get { return _header_List; }
            set
            {
                _header_List = value;
                this.NotifyOfPropertyChange("header_List");
            }
        }

        private SMLProfObjPeriodEntry[] _period_List;
        /// <summary>
        /// Each SMLProfObjPeriodEntry becomes a period_List_Entry element. The list is kept as
        /// received, with no check against header_List.
        /// </summary>
        [XmlArrayItem("period_List_Entry", IsNullable = false)]
        public SMLProfObjPeriodEntry[] period_List
        {
            get { return _period_List; }
            set
            {
                _period_List = value;
                this.NotifyOfPropertyChange("period_List");
            }
        }

        private byte[] _rawdata;
        /// <summary>
        /// One unparsed byte block, carried as hex text.
        /// </summary>
        [XmlElement(DataType = "hexBinary")]
        public byte[] rawdata
        {
            get { return _rawdata; }
            set
            {
                _rawdata = value;
                this.NotifyOfPropertyChange("rawdata");
            }
        }

        private byte[] _profileSignature;
        /// <summary>
        /// Hex-encoded; it is only stored and is never checked here.
        /// </summary>
        [XmlElement(DataType = "hexBinary")]
        public byte[] profileSignature
        {
            get { return _profileSignature; }
            set
            {
                _profileSignature = value;
                this.NotifyOfPropertyChange("profileSignature");
            }
        }

        #endregion
    }
}
