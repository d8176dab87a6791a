using System;
using System.Xml.Serialization;

namespace Ralvenor.Fennedor.Drivers.SML.Data.Models
{
    /// <summary>
    /// One SML file: the messages in wire order. Counterpart of the wire SML_File.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.sym2.org")]
    [XmlRoot("SML_File")]
    public class SMLFile : SMLDataBase
    {
        private SMLMessage[] _SmlMessage;
        private byte[] _ESCFileEndMessage;

        public SMLFile()
        {
        }

        [XmlElement("SmlMessage")]
        public SMLMessage[] SmlMessage
        {
            get { return _SmlMessage; }
            set
            {
                _SmlMessage = value;
                NotifyOfPropertyChange("SmlMessage");
            }
        }

        /// <summary>
        /// Last four bytes of the transport frame the file was sent in (end escape, fill count,
        /// CRC); set when the file is encoded, not part of the XML.
        /// </summary>
        [XmlIgnore]
        public byte[] ESCFileEndMessage
        {
            get { return _ESCFileEndMessage; }
            set
            {
                _ESCFileEndMessage = value;
                NotifyOfPropertyChange("ESCFileEndMessage");
            }
        }
    }
}
