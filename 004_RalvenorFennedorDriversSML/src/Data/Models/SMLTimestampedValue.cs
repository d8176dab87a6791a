/*
 * XML-serializable model of one value with a time and a status. The status and the value are each
 * a choice, held as a set of nullable fields with one per wire type. The Get/SetImpl…Choice pairs
 * map each choice to and from a single boxed object: setters route by the object's runtime type,
 * and getters scan the fields in fixed order and return the first one set. Status and Value turn
 * the choices into text through the base class's FormattedStatus and GetScaledValue, and every
 * property setter raises a change notification named after its property.
 */
using System;
using System.Xml.Serialization;

using Ralvenor.Fennedor.Drivers.SML.Utilities;


namespace Ralvenor.Fennedor.Drivers.SML.Data.Models

{
    [Serializable]
    [XmlType(Namespace = "http://www.sym2.org")]
    [XmlRoot(ElementName = "SML_TimestampedValue")]
    public class SMLTimestampedValue : SMLDataBase
    {
        private SMLTime _smlTime;
        /// <summary>
        /// Nothing stops two status fields from being set at once; GetImplStatusChoice then reports
        /// the first set one in the order status8, status16, status32, status64.
        /// </summary>
        private byte? _status8;
        private ushort? _status16;
        private uint? _status32;
        private ulong? _status64;
        private bool? _valBoolean;
        /// <summary>
        /// An empty byte list counts as no value in GetImplValueChoice, the same as null.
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

        public SMLTime smlTime
        {
            get { return _smlTime; }
            set
            {
                _smlTime = value;
                NotifyOfPropertyChange("smlTime");
            }
        }

        public byte? status8
        {
            get { return _status8; }
            set
            {
                _status8 = value;
                NotifyOfPropertyChange("status8");
            }
        }

        public ushort? status16
        {
            get { return _status16; }
            set
            {
                _status16 = value;
                NotifyOfPropertyChange("status16");
            }
        }

        public uint? status32
        {
            get { return _status32; }
            set
            {
                _status32 = value;
                NotifyOfPropertyChange("status32");
            }
        }

        public ulong? status64
        {
            get { return _status64; }
            set
            {
                _status64 = value;
                NotifyOfPropertyChange("status64");
            }
        }

        public bool? valBoolean
        {
            get { return _valBoolean; }
            set
            {
                _valBoolean = value;
                NotifyOfPropertyChange("valBoolean");
            }
        }

        /// <summary>
        /// hexBinary makes XmlSerializer write the bytes as hex digit text instead of Base64.
        /// </summary>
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


        #region Additional structures

        public object GetImplStatusChoice()
        {
            // Boxing a nullable that has a value yields the plain boxed type (byte, ushort and so
            // on). This is why the result can be tested with is byte and fed straight back to
            // SetImplStatusChoice.
            if (status8 != null) return status8;
            if (status16 != null) return status16;
            if (status32 != null) return status32;
            if (status64 != null) return status64;
            return null;
        }

        public void SetImplStatusChoice(object obj)
        {
            // Only the exact types byte, ushort, uint and ulong match. Any other object, including
            // an int such as 5 or null, is ignored without error, and other status fields are not
            // cleared.
            if (obj is byte) this.status8 = (byte)obj;
            else if (obj is ushort) this.status16 = (ushort)obj;
            else if (obj is uint) this.status32 = (uint)obj;
            else if (obj is ulong) this.status64 = (ulong)obj;
        }

        /// <summary>
        /// The text comes from FormattedStatus applied to whichever status field
        /// GetImplStatusChoice picks.
        /// </summary>
        public string Status => FormattedStatus(GetImplStatusChoice());

        public object GetImplValueChoice()
        {
            // If several fields are set, the earliest in this order wins. For example, valInteger8
            // = -1 together with valUnsigned8 = 3 returns -1.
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
            return null;
        }

        public void SetImplValueChoice(object obj)
        {
            // byte goes to valUnsigned8 and sbyte to valInteger8, because in C# byte is unsigned.
            // An empty byte array is stored here but later ignored by GetImplValueChoice.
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
        }

        /// <summary>
        /// Shown without scaler or unit, as the value carries neither; a byte list as hex nibbles.
        /// </summary>
        public string Value
        {
            get {
                var choice = this.GetImplValueChoice();
                if (choice != null)
                {
                    // With no scaler and no unit, GetScaledValue's Value part alone is returned.
                    return GetScaledValue(choice, null, null).Value;
                }
                else
                {
                    // Reached when no value field is set or the byte list is empty.
                    return ConstUnknown;
                }
            }
        }

        #endregion
    }
}
