/*
 * XML-serializable model of a value entry whose value is a choice over nullable fields, one per
 * wire type, plus a nested SMLListType and an optional value signature. GetImplValueChoice and
 * SetImplValueChoice map that choice to and from one boxed object. The NVal properties render the
 * chosen value and the signature as labelled text through the base class, and each setter raises a
 * change notification.
 */
using System;
using System.Xml.Serialization;

using Ralvenor.Fennedor.Drivers.SML.Utilities;


namespace Ralvenor.Fennedor.Drivers.SML.Data.Models

{
    [Serializable]
    [XmlType(Namespace = "http://www.sym2.org")]
    [XmlRoot(ElementName = "SML_ValueEntry")]
    public class SMLValueEntry : SMLDataBase
    {
        private bool? _valBoolean;
        /// <summary>
        /// An empty array counts as no value in GetImplValueChoice, the same as null.
        /// </summary>
        private byte[] _valByteList;
        private sbyte? _valInteger8;
        private short? _valInteger16;
        private int? _valInteger32;
        private long? _valInteger64;
        private byte? _valUnsigned8;
        private ushort? _valUnsigned16;
        private uint? _valUnsigned32;
        private ulong? _valUnsigned64;
        /// <summary>
        /// A nested list can stand in for a scalar, making this the eleventh alternative of the
        /// value choice.
        /// </summary>
        private SMLListType _smlList;
        private byte[] _valueSignature;

        public bool? valBoolean
        {
            get { return _valBoolean; }
            set
            {
                _valBoolean = value;
                NotifyOfPropertyChange("valBoolean");
            }
        }

        [XmlElement(DataType = "hexBinary")]
        public byte[] valByteList
        {
            get { return _valByteList; }
            set
            {
                _valByteList = value;
                NotifyOfPropertyChange("valByteList");
            }
        }

        public sbyte? valInteger8
        {
            get { return _valInteger8; }
            set
            {
                _valInteger8 = value;
                NotifyOfPropertyChange("valInteger8");
            }
        }

        public short? valInteger16
        {
            get { return _valInteger16; }
            set
            {
                _valInteger16 = value;
                NotifyOfPropertyChange("valInteger16");
            }
        }

        public int? valInteger32
        {
            get { return _valInteger32; }
            set
            {
                _valInteger32 = value;
                NotifyOfPropertyChange("valInteger32");
            }
        }

        public long? valInteger64
        {
            get { return _valInteger64; }
            set
            {
                _valInteger64 = value;
                NotifyOfPropertyChange("valInteger64");
            }
        }

        public byte? valUnsigned8
        {
            get { return _valUnsigned8; }
            set
            {
                _valUnsigned8 = value;
                NotifyOfPropertyChange("valUnsigned8");
            }
        }

        public ushort? valUnsigned16
        {
            get { return _valUnsigned16; }
            set
            {
                _valUnsigned16 = value;
                NotifyOfPropertyChange("valUnsigned16");
            }
        }

        public uint? valUnsigned32
        {
            get { return _valUnsigned32; }
            set
            {
                _valUnsigned32 = value;
                NotifyOfPropertyChange("valUnsigned32");
            }
        }

        public ulong? valUnsigned64
        {
            get { return _valUnsigned64; }
            set
            {
                _valUnsigned64 = value;
                NotifyOfPropertyChange("valUnsigned64");
            }
        }

        public SMLListType smlList
        {
            get { return _smlList; }
            set
            {
                _smlList = value;
                NotifyOfPropertyChange("smlList");
            }
        }

        /// <summary>
        /// Written as hexBinary; this class only displays it and never checks it.
        /// </summary>
        [XmlElement(DataType = "hexBinary")]
        public byte[] valueSignature
        {
            get { return _valueSignature; }
            set
            {
                _valueSignature = value;
                NotifyOfPropertyChange("valueSignature");
            }
        }

        #region Additional structures

        public object GetImplValueChoice()
        {
            // The first set field in this order wins, and smlList is tried last. For example, a
            // set valUnsigned8 hides a set smlList.
            if (valBoolean != null) return valBoolean;
            if (valByteList != null && valByteList.Length > 0) return valByteList;
            if (valInteger8 != null) return valInteger8;
            if (valInteger16 != null) return valInteger16;
            if (valInteger32 != null) return valInteger32;
            if (valInteger64 != null) return valInteger64;
            if (valUnsigned8 != null) return valUnsigned8;
            if (valUnsigned16 != null) return valUnsigned16;
            if (valUnsigned32 != null) return valUnsigned32;
            if (valUnsigned64 != null) return valUnsigned64;
            if (smlList != null) return smlList;
            return null;
        }

        public void SetImplValueChoice(object obj)
        {
            // The match goes by exact runtime type, so byte goes to valUnsigned8 and sbyte to
            // valInteger8. Other types, and null, are ignored, and fields set earlier are not
            // cleared.
            if (obj is bool) this.valBoolean = (bool)obj;
            else if (obj is byte[]) this.valByteList = (byte[])obj;
            else if (obj is sbyte) this.valInteger8 = (sbyte)obj;
            else if (obj is short) this.valInteger16 = (short)obj;
            else if (obj is int) this.valInteger32 = (int)obj;
            else if (obj is long) this.valInteger64 = (long)obj;
            else if (obj is byte) this.valUnsigned8 = (byte)obj;
            else if (obj is ushort) this.valUnsigned16 = (ushort)obj;
            else if (obj is uint) this.valUnsigned32 = (uint)obj;
            else if (obj is ulong) this.valUnsigned64 = (ulong)obj;
            else if (obj is SMLListType) this.smlList = (SMLListType)obj;
        }

        public NamedValue NValValue
        {
            get
            {
                // The choice is passed on even when it is null or an SMLListType, with no
                // ConstUnknown check as in SMLTimestampedValue.Value. The displayed text for those
                // cases therefore comes entirely from GetScaledValue.
                var scaledValue = GetScaledValue(this.GetImplValueChoice(), null, null);
                return new NamedValue("Value", scaledValue.Value);
            }
        }

        public NamedValue NValValueSignature
        {
            get
            {
                // Formats the signature bytes for display only.
                return new NamedValue("valueSignature",
                    GetSignatureStr(this.valueSignature));
            }
        }
        #endregion
    }
}
