/*
 * Holds one list entry for XML serialization: an object name, a status in one of four widths, an
 * optional time, a unit and a scaler, a value held in one of several choice members, and an
 * optional signature. Each data setter stores its value, notifies under the property name and then
 * rebuilds the matching NamedValue display fields, so the display always follows the last
 * assignment. The value, unit and scaler setters all go through GetScaledValue with the current
 * scaler and unit. GetImplStatusChoice, SetImplStatusChoice, GetImplValueChoice and
 * SetImplValueChoice map between boxed objects and the choice members. ToString joins the display
 * fields into one semicolon-separated line.
 */
using System;
using System.Xml.Serialization;
using Ralvenor.Fennedor.Drivers.SML.Utilities;
using Ralvenor.Fennedor.Drivers.SML.Data;

namespace Ralvenor.Fennedor.Drivers.SML.Data.Models
{
    /// <summary>
    /// Without a TypeName, the XML type name is the class name; XmlRoot gives the element name used
    /// when an entry is the document root.
    /// </summary>
    [XmlType(Namespace = "http://www.sym2.org")]
    [XmlRoot("SML_ListEntry")]
    [Serializable]
    public class SMLListEntry : SMLDataBase
    {
        #region Data/Properties

        #region Scalar XML elements
        /// <summary>
        /// Hex text in XML. On every assignment the setter also rebuilds NValObjName from ToObis,
        /// so the display follows the raw bytes.
        /// </summary>
        [XmlElement(DataType = "hexBinary")]
        public byte[] objName
        {
            get { return _objName; }
            set
            {
                _objName = value;
                this.NotifyOfPropertyChange("objName");
                // Runs for null too, so NValObjName is replaced even when objName is cleared.
                this.NValObjName = new NamedValue("objName", ToObis(value));
            }
        }

        private byte[] _objName;
        /// <summary>
        /// status8 is one of four status widths. All four setters overwrite the same NValStatus, so
        /// the display shows whichever status was assigned last, while GetImplStatusChoice always
        /// prefers status8, then status16, status32 and status64. Example: setting status8 and then
        /// status64 displays the status64 value, but GetImplStatusChoice still returns status8.
        /// </summary>
        public byte? status8
        {
            get { return _status8; }
            set
            {
                _status8 = value;
                this.NotifyOfPropertyChange("status8");
                this.NValStatus = new NamedValue("Status", FormattedStatus(value));
            }
        }

        private byte? _status8;
        public ushort? status16
        {
            get { return _status16; }
            set
            {
                _status16 = value;
                this.NotifyOfPropertyChange("status16");
                this.NValStatus = new NamedValue("Status", FormattedStatus(value));
            }
        }

        private ushort? _status16;
        public uint? status32
        {
            get { return _status32; }
            set
            {
                _status32 = value;
                this.NotifyOfPropertyChange("status32");
                this.NValStatus = new NamedValue("Status", FormattedStatus(value));
            }
        }

        private uint? _status32;
        public ulong? status64
        {
            get { return _status64; }
            set
            {
                _status64 = value;
                this.NotifyOfPropertyChange("status64");
                this.NValStatus = new NamedValue("Status", FormattedStatus(value));
            }
        }

        private ulong? _status64;

        public SMLTime valTime
        {
            get { return _valTime; }
            set
            {
                _valTime = value;
                this.NotifyOfPropertyChange("valTime");
                // A null valTime is shown as the literal text n/a rather than leaving the pair
                // empty.
                this.NValValTime = new NamedValue("valTime", value != null ? value.ToString() : "n/a");
            }
        }

        private SMLTime _valTime;

        public byte? unit
        {
            get { return _unit; }
            set
            {
                _unit = value;
                this.NotifyOfPropertyChange("unit");
                // Uses the current value choice; the value, unit and scaler are recomputed
                // together, so the display stays correct whichever of them is set first.
                var scaledValue = GetScaledValue(GetImplValueChoice(), scaler, unit);
                // This path always appends a space and the unit, even when the current choice is a
                // bool or a byte list, whose own setters format differently. Example: after
                // valBoolean is set to true, NValValue holds just the value; setting unit
                // afterwards rewrites it as the value followed by a space and the unit.
                this.NValValue = new NamedValue("value", scaledValue.Value + " " + scaledValue.Unit);
                this.NValUnit = new NamedValue("unit", scaledValue.Unit);
                this.NValVal = new NamedValue("value", scaledValue.Value);
            }
        }

        private byte? _unit;

        public sbyte? scaler
        {
            get { return _scaler; }
            set
            {
                _scaler = value;
                this.NotifyOfPropertyChange("scaler");
                // Recomputes the display from the current value choice with the new scaler.
                var scaledValue = GetScaledValue(GetImplValueChoice(), scaler, unit);
                this.NValValue = new NamedValue("value", scaledValue.Value + " " + scaledValue.Unit);
                this.NValUnit = new NamedValue("unit", scaledValue.Unit);
                this.NValVal = new NamedValue("value", scaledValue.Value);
            }
        }

        private sbyte? _scaler;

        public bool? valBoolean
        {
            get { return _valBoolean; }
            set
            {
                _valBoolean = value;
                this.NotifyOfPropertyChange("valBoolean");
                // Uses the scaler and unit stored at this moment; if they arrive later, their own
                // setters recompute the display.
                var scaledValue = GetScaledValue(value, scaler, unit);
                // Unlike the numeric setters, no unit is appended to NValValue for a boolean.
                this.NValValue = new NamedValue("value", scaledValue.Value);
                this.NValUnit = new NamedValue("unit", scaledValue.Unit);
                this.NValVal = new NamedValue("value", scaledValue.Value);
            }
        }

        private bool? _valBoolean;

        [XmlElement(DataType = "hexBinary")]
        public byte[] valByteList
        {
            get { return _valByteList; }
            set
            {
                _valByteList = value;
                this.NotifyOfPropertyChange("valByteList");
                var scaledValue = GetScaledValue(value, scaler, unit);
                // The unit is appended only when it is non-empty, so a byte list with no unit gets
                // no trailing space.
                this.NValValue = new NamedValue("value", scaledValue.Value + (string.IsNullOrEmpty(scaledValue.Unit) ? "" : " " + scaledValue.Unit));
                this.NValUnit = new NamedValue("unit", scaledValue.Unit);
                this.NValVal = new NamedValue("value", scaledValue.Value);
            }
        }

        private byte[] _valByteList;

        public sbyte? valInteger8
        {
            get { return _valInteger8; }
            set
            {
                _valInteger8 = value;
                this.NotifyOfPropertyChange("valInteger8");
                // The numeric setters pass the new value itself, not GetImplValueChoice. So the
                // display follows the member just assigned even when a higher-priority choice
                // member also holds a value. Assigning null still runs GetScaledValue, with null.
                var scaledValue = GetScaledValue(value, scaler, unit);
                this.NValValue = new NamedValue("value", scaledValue.Value + " " + scaledValue.Unit);
                this.NValUnit = new NamedValue("unit", scaledValue.Unit);
                this.NValVal = new NamedValue("value", scaledValue.Value);
            }
        }

        private sbyte? _valInteger8;

        public short? valInteger16
        {
            get { return _valInteger16; }
            set
            {
                _valInteger16 = value;
                this.NotifyOfPropertyChange("valInteger16");
                var scaledValue = GetScaledValue(value, scaler, unit);
                this.NValValue = new NamedValue("value", scaledValue.Value + " " + scaledValue.Unit);
                this.NValUnit = new NamedValue("unit", scaledValue.Unit);
                this.NValVal = new NamedValue("value", scaledValue.Value);
            }
        }

        private short? _valInteger16;

        public int? valInteger32
        {
            get { return _valInteger32; }
            set
            {
                _valInteger32 = value;
                this.NotifyOfPropertyChange("valInteger32");
                var scaledValue = GetScaledValue(value, scaler, unit);
                this.NValValue = new NamedValue("value", scaledValue.Value + " " + scaledValue.Unit);
                this.NValUnit = new NamedValue("unit", scaledValue.Unit);
                this.NValVal = new NamedValue("value", scaledValue.Value);
            }
        }

        private int? _valInteger32;

        public long? valInteger64
        {
            get { return _valInteger64; }
            set
            {
                _valInteger64 = value;
                this.NotifyOfPropertyChange("valInteger64");
                var scaledValue = GetScaledValue(value, scaler, unit);
                this.NValValue = new NamedValue("value", scaledValue.Value + " " + scaledValue.Unit);
                this.NValUnit = new NamedValue("unit", scaledValue.Unit);
                this.NValVal = new NamedValue("value", scaledValue.Value);
            }
        }

        private long? _valInteger64;

        public byte? valUnsigned8
        {
            get { return _valUnsigned8; }
            set
            {
                _valUnsigned8 = value;
                this.NotifyOfPropertyChange("valUnsigned8");
                var scaledValue = GetScaledValue(value, scaler, unit);
                this.NValValue = new NamedValue("value", scaledValue.Value + " " + scaledValue.Unit);
                this.NValUnit = new NamedValue("unit", scaledValue.Unit);
                this.NValVal = new NamedValue("value", scaledValue.Value);
            }
        }

        private byte? _valUnsigned8;

        public ushort? valUnsigned16
        {
            get { return _valUnsigned16; }
            set
            {
                _valUnsigned16 = value;
                this.NotifyOfPropertyChange("valUnsigned16");
                var scaledValue = GetScaledValue(value, scaler, unit);
                this.NValValue = new NamedValue("value", scaledValue.Value + " " + scaledValue.Unit);
                this.NValUnit = new NamedValue("unit", scaledValue.Unit);
                this.NValVal = new NamedValue("value", scaledValue.Value);
            }
        }

        private ushort? _valUnsigned16;

        public uint? valUnsigned32
        {
            get { return _valUnsigned32; }
            set
            {
                _valUnsigned32 = value;
                this.NotifyOfPropertyChange("valUnsigned32");
                var scaledValue = GetScaledValue(value, scaler, unit);
                this.NValValue = new NamedValue("value", scaledValue.Value + " " + scaledValue.Unit);
                this.NValUnit = new NamedValue("unit", scaledValue.Unit);
                this.NValVal = new NamedValue("value", scaledValue.Value);
            }
        }

        private uint? _valUnsigned32;

        public ulong? valUnsigned64
        {
            get { return _valUnsigned64; }
            set
            {
                _valUnsigned64 = value;
                this.NotifyOfPropertyChange("valUnsigned64");
                var scaledValue = GetScaledValue(value, scaler, unit);
                this.NValValue = new NamedValue("value", scaledValue.Value + " " + scaledValue.Unit);
                this.NValUnit = new NamedValue("unit", scaledValue.Unit);
                this.NValVal = new NamedValue("value", scaledValue.Value);
            }
        }

        private ulong? _valUnsigned64;
        #endregion

        #region Structure XML elements
        /// <summary>
        /// The nested list itself is passed to GetScaledValue and formatted like valByteList, with
        /// the unit only when it is non-empty.
        /// </summary>
        public SMLListType smlList
        {
            get { return _smlList; }
            set
            {
                _smlList = value;
                this.NotifyOfPropertyChange("smlList");
                var scaledValue = GetScaledValue(value, scaler, unit);
                this.NValValue = new NamedValue("value", scaledValue.Value + (string.IsNullOrEmpty(scaledValue.Unit) ? "" : " " + scaledValue.Unit));
                this.NValUnit = new NamedValue("unit", scaledValue.Unit);
                this.NValVal = new NamedValue("value", scaledValue.Value);
            }
        }
        private SMLListType _smlList;
        #endregion

        #region  Signature (optional)

        [XmlElement(DataType = "hexBinary")]
        public byte[] valueSignature
        {
            get { return _valueSignature; }
            set
            {
                _valueSignature = value;
                this.NotifyOfPropertyChange("valueSignature");
                // The signature's display text comes from GetSignatureStr and is rebuilt on every
                // assignment, null included.
                this.NValValueSignature = new NamedValue("valueSignature", GetSignatureStr(value));
            }
        }
        private byte[] _valueSignature;

        #endregion

        #endregion

        #region Additional methods

        /// <summary>
        /// Returns the first status that has a value, in the order 8, 16, 32, 64, or null if none
        /// has one. Boxing a nullable that has a value gives the underlying type, so the result is
        /// a boxed byte, ushort, uint or ulong, which SetImplStatusChoice accepts directly.
        /// </summary>
        public object GetImplStatusChoice()
        {
            if (this.status8.HasValue)
                return this.status8;
            if (this.status16.HasValue)
                return this.status16;
            if (this.status32.HasValue)
                return this.status32;
            if (this.status64.HasValue)
                return this.status64;
            return null;
        }

        public void SetImplStatusChoice(object obj)
        {
            // Chooses by exact runtime type. A boxed int, any other type or null sets nothing:
            // SetImplStatusChoice(5) changes nothing, while SetImplStatusChoice((byte)5) sets
            // status8. Other widths are not cleared.
            if (obj is byte)
                this.status8 = (byte)obj;
            else if (obj is ushort)
                this.status16 = (ushort)obj;
            else if (obj is uint)
                this.status32 = (uint)obj;
            else if (obj is ulong)
                this.status64 = (ulong)obj;
        }

        /// <summary>
        /// Checks the members in a fixed priority order. An empty byte list counts as absent, so it
        /// falls through to the later members. Example: with valByteList set to an empty array and
        /// valUnsigned16 set to 7, the result is a boxed ushort 7. Returns null when no member
        /// holds a value.
        /// </summary>
        public object GetImplValueChoice()
        {
            if (this.valBoolean.HasValue)
                return this.valBoolean;
            if (this.valByteList != null && this.valByteList.Length > 0)
                return this.valByteList;
            if (this.valInteger8.HasValue)
                return this.valInteger8;
            if (this.valInteger16.HasValue)
                return this.valInteger16;
            if (this.valInteger32.HasValue)
                return this.valInteger32;
            if (this.valInteger64.HasValue)
                return this.valInteger64;
            if (this.valUnsigned8.HasValue)
                return this.valUnsigned8;
            if (this.valUnsigned16.HasValue)
                return this.valUnsigned16;
            if (this.valUnsigned32.HasValue)
                return this.valUnsigned32;
            if (this.valUnsigned64.HasValue)
                return this.valUnsigned64;
            if (this.smlList != null)
                return this.smlList;
            return null;
        }

        public void SetImplValueChoice(object obj)
        {
            // The mirror of GetImplValueChoice, choosing by exact runtime type; null and unmatched
            // types such as a string or a decimal are ignored. Other members are not cleared.
            // Example: if valBoolean already holds true, SetImplValueChoice(5) sets valInteger32
            // to 5, but GetImplValueChoice still returns true.
            if (obj is bool)
                this.valBoolean = (bool)obj;
            else if (obj is byte[])
                this.valByteList = (byte[])obj;
            else if (obj is SByte)
                this.valInteger8 = (SByte)obj;
            else if (obj is Int16)
                this.valInteger16 = (Int16)obj;
            else if (obj is Int32)
                this.valInteger32 = (Int32)obj;
            else if (obj is Int64)
                this.valInteger64 = (Int64)obj;
            else if (obj is byte)
                this.valUnsigned8 = (byte)obj;
            else if (obj is UInt16)
                this.valUnsigned16 = (UInt16)obj;
            else if (obj is UInt32)
                this.valUnsigned32 = (UInt32)obj;
            else if (obj is UInt64)
                this.valUnsigned64 = (UInt64)obj;
            else if (obj is SMLListType)
                this.smlList = (SMLListType)obj;
        }
        #endregion

        #region Display values

        /// <summary>
        /// The display fields only store what the data setters put in them; reading one never
        /// recomputes it, so each stays null until its source property is assigned.
        /// </summary>
        public NamedValue NValObjName
        {
            get { return _NValObjName; }
            set { _NValObjName = value; }
        }
        NamedValue _NValObjName;

        public NamedValue NValStatus
        {
            get { return _NValStatus; }
            set { _NValStatus = value; }
        }
        NamedValue _NValStatus;

        public NamedValue NValValue
        {
            get { return _NValValue; }
            set { _NValValue = value; }
        }
        NamedValue _NValValue;

        public NamedValue NValVal
        {
            get { return _NValVal; }
            set { _NValVal = value; }
        }
        NamedValue _NValVal;

        public NamedValue NValUnit
        {
            get { return _NValUnit; }
            set { _NValUnit = value; }
        }
        NamedValue _NValUnit;

        public NamedValue NValValTime
        {
            get
            {
                // Before valTime is ever assigned, each read returns a new pair holding ConstNA.
                // After that it returns the pair the valTime setter built.
                if (_NValValTime != null)
                    return _NValValTime;
                else
                    return new NamedValue("valTime", ConstNA);
            }
            set { _NValValTime = value; }
        }
        NamedValue _NValValTime;

        public NamedValue NValValueSignature
        {
            get { return _NValValueSignature; }
            set { _NValValueSignature = value; }
        }
        NamedValue _NValValueSignature;

        #endregion

        /// <summary>
        /// Joins objName, the value without its unit, the unit, valTime and the status, in that
        /// order and separated by semicolons. A missing pair or an empty text becomes ConstNA.
        /// Example: an entry with only objName set gives the ToObis text followed by four ConstNA
        /// fields.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0};{1};{2};{3};{4}",
                (this.NValObjName == null) ? ConstNA : (String.IsNullOrEmpty(this.NValObjName.Value)) ? ConstNA : this.NValObjName.Value,
                (this.NValVal == null) ? ConstNA : (String.IsNullOrEmpty(this.NValVal.Value)) ? ConstNA : this.NValVal.Value,
                (this.NValUnit == null) ? ConstNA : (String.IsNullOrEmpty(this.NValUnit.Value)) ? ConstNA : this.NValUnit.Value,
                (this.NValValTime == null) ? ConstNA : (String.IsNullOrEmpty(this.NValValTime.Value)) ? ConstNA : this.NValValTime.Value,
                (this.NValStatus == null) ? ConstNA : (String.IsNullOrEmpty(this.NValStatus.Value)) ? ConstNA : this.NValStatus.Value);
        }
    }
}
