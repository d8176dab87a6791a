/*
 * Represents a 32-bit unsigned SML timestamp and does its own binary encoding. Encode writes
 * either the optional marker, or the fixed type-length byte 0x65 followed by four big-endian value
 * bytes. Decode reads a type-length byte and then as many value bytes as its length nibble allows.
 * Value and SetValue keep the stored number and the set flag together. Two private helpers convert
 * between seconds since the Unix epoch and date-time text in XML style.
 */
using System;
using System.IO;
using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public class SML_Timestamp : SMLUnsignedBase
    {
        #region Konstanten (public)

        public const string ConstSMLObjName = "SML_Timestamp";
        /// <summary>
        /// The type-length byte that Encode always writes; its low nibble 5 counts itself plus four
        /// value bytes.
        /// </summary>
        public const byte ConstTLField      = 0x65;
        #endregion

        #region public Properties

        /// <summary>
        /// Reads cast the stored base value to 32 bits; writes go through SetValue, so the set flag
        /// follows.
        /// </summary>
        public UInt32 Value
        {
            get { return (UInt32) _UIntValue; }
            set { SetValue(value); }
        }

        #endregion

        #region Konstruktoren

        public SML_Timestamp()
        {
            SetMetaData(ConstSMLObjName, Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_timestamp, false);
        }
        
        internal SML_Timestamp(string xmlElemNames, string varName, bool isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemNames, varName, isOptional);
        }

        internal SML_Timestamp(UInt32 value, string objectName, string[] xmlElemNames, string varName, bool isOptional)
        {
            IsAnyValueSet = true;
        }

        public SML_Timestamp(UInt32 value)
        {
            SetMetaData(ConstSMLObjName, Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_timestamp, false);
            SetValue(value);
        }

        #endregion

        #region private und protected Methoden

        private void SetValue(UInt32 value)
        {
            _UIntValue = value;
            IsAnyValueSet    = true;
        }

        /// <summary>
        /// Formats the stored value as eight uppercase hex digits; 86400 gives 00015180.
        /// </summary>
        protected override string ValueHex(UInt64 value)
        {
            return _UIntValue.ToString("X8");
        }

        #endregion

        #region Methoden, die von SMLUnsignedBase geerbt wurden

        public override MemoryStream Encode()
        {
            var retVal = new MemoryStream();

            // An optional timestamp with no value encodes as the single optional marker byte; a
            // required one with no value throws below.
            if (IsOptional && !IsAnyValueSet)
            {
                retVal.WriteByte(ConstTLOptional);
                return retVal;
            }

            if (!IsAnyValueSet)
                throw new SMLEncodeException(SMLObjectName + " - no value given");

            // Big-endian: 86400 (0x00015180) is written as 65 00 01 51 80.
            retVal.WriteByte(ConstTLField);
            retVal.WriteByte((byte) (_UIntValue >> 24));
            retVal.WriteByte((byte) (_UIntValue >> 16));
            retVal.WriteByte((byte) (_UIntValue >> 8));
            retVal.WriteByte((byte) (_UIntValue));

            return retVal;
        }

        public override void Decode(MemoryStream stream)
        {
            UInt32 tl_field = (UInt32) stream.ReadByte();

            // The optional marker is accepted only when IsOptional is set; otherwise decoding
            // stops with an exception.
            if (!IsOptional && (tl_field == ConstTLOptional))
                throw new SMLDecodeException(SMLObjectName + " is not optional");

            if (tl_field == ConstTLOptional) return;

            IsAnyValueSet = true;

            // Accepts any byte that contains all the bits of ConstTLUnsigned; the other type bits
            // are not compared.
            if ((tl_field & ConstTLUnsigned) != ConstTLUnsigned)
                throw new SMLDecodeException("Not a Unsigned value");

            _UIntValue = 0;
            // The length nibble includes the type-length byte, so the loop reads the nibble minus
            // one bytes, most significant first. For 0x65, i runs from 3 to 0 and four bytes are
            // read. A length of 1 reads nothing and leaves 0. If the stream ends early, ReadByte
            // returns -1, which the 0xFF mask turns into a 0xFF byte.
            for (int i = (int) ((tl_field & ConstLengthMask) - 1 - 1); i >= 0; i--)
            {
                _UIntValue = _UIntValue | (UInt32) ((stream.ReadByte() & 0xFF) << (8*i));
            }
        }
        #endregion

        #region Methoden, die von object geerbt wurden

        public override string ToString()
        {
            return String.Format("{0}({1})", SMLObjectName, _UIntValue.ToString("X8"));
        }

        #endregion

        /// <summary>
        /// Expects year-month-dayThour:minute:second; splitting on '-', 'T' and ':' must give
        /// exactly six numeric fields. A zone suffix or fractional seconds stays attached to the
        /// seconds field and makes Convert.ToInt32 throw. Both DateTime values have unspecified
        /// kind, so the difference counts seconds with no time zone conversion.
        /// </summary>
        private uint SecondsFromXmlDateTime(string s)
        {
            string[] fields = s.Split(new[] {'-', 'T', ':'}, StringSplitOptions.RemoveEmptyEntries);
            if (fields.Length != 6)
                throw new SMLXmlException("Datetime '" + s + "' is not in correct format");

            DateTime unixStartTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            DateTime actualDate = new DateTime(Convert.ToInt32(fields[0]), Convert.ToInt32(fields[1]), Convert.ToInt32(fields[2])
                                              ,Convert.ToInt32(fields[3]), Convert.ToInt32(fields[4]), Convert.ToInt32(fields[5]), 0);
            return (uint)(actualDate - unixStartTime).TotalSeconds;
        }

        /// <summary>
        /// This is the reverse of SecondsFromXmlDateTime. For example, 86400 becomes
        /// "1970-01-02T00:00:00".
        /// </summary>
        private string FormatXmlDateTime(uint secIndex)
        {
            DateTime unixStartTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            DateTime actualDate = unixStartTime.AddSeconds(secIndex);

            return String.Format("{0}-{1}-{2}T{3}:{4}:{5}", actualDate.Year.ToString("0000")
                                                          , actualDate.Month.ToString("00")
                                                          , actualDate.Day.ToString("00")
                                                          , actualDate.Hour.ToString("00")
                                                          , actualDate.Minute.ToString("00")
                                                          , actualDate.Second.ToString("00"));
        }
    }
}
