/*
 * Holds one COSEM command as read from XML, together with the runtime state attached to it while
 * it runs. Header, Name, Obis, ClassId and Version map to XML attributes, and Attributes maps to
 * repeated elements; the remaining properties are marked XmlIgnore and exist only in memory. Every
 * setter stores the value and then calls the base class's NotifyOfPropertyChange with the
 * property's name. DeepCopy builds a duplicate for separate use, and SetAvailableCommands derives
 * CommandsAvailable from the access types of the attributes.
 */
using System;
using System.Xml.Serialization;

namespace Ralvenor.Fennedor.Drivers.SML.Cosem.Models
{
    [Serializable]
    [XmlType(Namespace = "http://tempuri.org/XMLSchema.xsd")]
    public class CosemCommand : CosemCmdBase
    {
        private CosemAttribute[] _Attributes;
        private string _Name;
        private string _Header;
        private Byte[] _Obis;
        private ushort _ClassId;
        private Byte _Version;
        private CosemAttribute _SelectMethodAttribute;
        private ulong _RunId;
        private byte[] _transactionId;
        private CosemConsolidatedValue[] _ConsolidatedValues;
        private int _CommandsAvailable;

        /// <summary>
        /// Fields are written directly, so the copy raises no change notifications. Obis is copied
        /// byte by byte and each consolidated value through its own DeepCopy, while
        /// SelectMethodAttribute and transactionId are assigned by reference and stay shared with
        /// src.
        /// </summary>
        public static CosemCommand DeepCopy(CosemCommand src)
        {
            var copy = new CosemCommand();

            copy._Name = src.Name;
            copy._Header = src.Header;
            // src.Obis must be non-null here, or this line throws.
            copy._Obis = new byte[src.Obis.Length];
            System.Array.Copy(src.Obis, copy._Obis, copy._Obis.Length);
            copy._ClassId = src.ClassId;
            copy._Version = src.Version;
            copy._SelectMethodAttribute = src.SelectMethodAttribute;
            copy._RunId = src.RunId;
            copy._transactionId = src.transactionId;
            copy._CommandsAvailable = src.CommandsAvailable;
            // A null ConsolidatedValues array stays null in the copy.
            if (src.ConsolidatedValues != null)
            {
                copy._ConsolidatedValues = new CosemConsolidatedValue[src.ConsolidatedValues.Length];
                for (int i = 0; i < copy._ConsolidatedValues.Length; i++)
                {
                    copy._ConsolidatedValues[i] = CosemConsolidatedValue.DeepCopy(src.ConsolidatedValues[i]);
                }
            }
            return copy;
        }

        public CosemCommand()
        {

        }

        [XmlElement("Attributes")]
        public CosemAttribute[] Attributes
        {
            get { return _Attributes; }
            set {_Attributes = value; NotifyOfPropertyChange("Attributes"); }
        }


        [XmlAttribute]
        public string Header
        {
            get { return _Header; }
            set { _Header = value; NotifyOfPropertyChange("Header"); }
        }

        [XmlAttribute]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; NotifyOfPropertyChange("Name"); }
        }
        /// <summary>
        /// Serialized as a hexBinary attribute, so each byte appears as two hex digits in the XML
        /// text.
        /// </summary>
        [XmlAttribute(DataType = "hexBinary")]
        public Byte[] Obis
        {
            get { return _Obis; }
            set { _Obis = value; NotifyOfPropertyChange("Obis"); }
        }
        [XmlAttribute]
        public ushort ClassId
        {
            get { return _ClassId; }
            set { _ClassId = value; NotifyOfPropertyChange("ClassId"); }
        }

        [XmlAttribute]
        public Byte Version
        {
            get { return _Version; }
            set { _Version = value; NotifyOfPropertyChange("Version"); }
        }

        [XmlIgnore]
        public CosemAttribute SelectMethodAttribute
        {
            get { return _SelectMethodAttribute; }
            set { _SelectMethodAttribute = value; NotifyOfPropertyChange("SelectMethodAttribute"); }
        }

        [XmlIgnore]
        public ulong RunId
        {
            get { return _RunId; }
            set { _RunId = value; NotifyOfPropertyChange("RunId"); }
        }
        [XmlIgnore]
        public byte[] transactionId
        {
            get { return _transactionId; }
            set { _transactionId = value; NotifyOfPropertyChange("transactionId"); }
        }

        [XmlIgnore]
        public CosemConsolidatedValue[] ConsolidatedValues
        {
            get { return _ConsolidatedValues; }
            set { _ConsolidatedValues = value; NotifyOfPropertyChange("ConsolidatedValues"); }
        }

        /// <summary>
        /// Attributes must be non-null. Each access kind adds its Commandtype value at most once: a
        /// command with one r attribute and one x attribute ends with CommandsAvailable equal to
        /// Commandtype.Read plus Commandtype.Execute, and Write stays 0.
        /// </summary>
        public void SetAvailableCommands()
        {
            int Read = 0, Write = 0, Execute = 0;

            foreach (CosemAttribute attribute in Attributes)
            {
                // Because && binds tighter than ||, an rw attribute matches even when Read is
                // already set, but it only reassigns the same value, so the sum does not change.
                if (Read == 0 && attribute.Access == AccessTypes.r || attribute.Access == AccessTypes.rw)
                    Read = (int)Commandtype.Read;
                if (Write == 0 && attribute.Access == AccessTypes.w || attribute.Access == AccessTypes.rw)
                    Write = (int)Commandtype.Write;
                if (Execute == 0 && attribute.Access == AccessTypes.x)
                    Execute = (int)Commandtype.Execute;
            }

            CommandsAvailable = Read + Write + Execute;
        }

        [XmlIgnore]
        public int CommandsAvailable
        {
            get { return _CommandsAvailable; }
            set { _CommandsAvailable = value; NotifyOfPropertyChange("CommandsAvailable"); }
        }
    }
}
