/*
 * Holds the response to a profile list request for XML serialization. It carries the server id,
 * actTime, regPeriod, a parameter tree path, valTime, a status word, the period entries, a raw
 * data block and a period signature. Each data property stores its value and then calls
 * NotifyOfPropertyChange with its name. NValResponse, the only display value, returns a fixed
 * label, so none of the received data is formatted by this class.
 */
using System;
using System.Xml.Serialization;
using Ralvenor.Fennedor.Drivers.SML.Utilities;
using Ralvenor.Fennedor.Drivers.SML.Data;

namespace Ralvenor.Fennedor.Drivers.SML.Data.Models
{
    /// <summary>
    /// SMLGetProfileListRes.
    /// </summary>
    [XmlType(Namespace = "http://www.sym2.org", TypeName = "SML_GetProfileList.Res")]
    [XmlRoot("SML_GetProfileListRes")]
    [Serializable]
    public class SMLGetProfileListRes : SMLDataResponse
    {
        #region Display values

        /// <summary>
        /// Getter only, so XmlSerializer skips it without needing XmlIgnore.
        /// </summary>
        public override NamedValue NValResponse
        {
            get { return new NamedValue("Response", "SMLGetProfileListRes"); }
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
        /// Nullable, so a regPeriod that was never set stays distinct from a period of zero.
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
        /// Written as path_Entry elements in hex; null entries are left out rather than written as
        /// nil.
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

        private SMLTime _valTime;
        public SMLTime valTime
        {
            get { return _valTime; }
            set
            {
                _valTime = value;
                this.NotifyOfPropertyChange("valTime");
            }
        }

        private ulong? _status;
        /// <summary>
        /// A nullable 64-bit status. If the element is absent when reading XML, the setter is not
        /// called and the value stays null instead of becoming 0.
        /// </summary>
        public ulong? status
        {
            get { return _status; }
            set
            {
                _status = value;
                this.NotifyOfPropertyChange("status");
            }
        }

        private SMLPeriodEntry[] _period_List;
        /// <summary>
        /// Each SMLPeriodEntry is written as a period_List_Entry element through that type's own
        /// XML mapping.
        /// </summary>
        [XmlArrayItem("period_List_Entry", IsNullable = false)]
        public SMLPeriodEntry[] period_List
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
        /// Kept as one unparsed block of bytes, carried as hex text in XML.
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

        private byte[] _periodSignature;
        /// <summary>
        /// Hex-encoded like the other byte fields. This class only carries it and never relates it
        /// to period_List.
        /// </summary>
        [XmlElement(DataType = "hexBinary")]
        public byte[] periodSignature
        {
            get { return _periodSignature; }
            set
            {
                _periodSignature = value;
                this.NotifyOfPropertyChange("periodSignature");
            }
        }

        #endregion
    }
}
