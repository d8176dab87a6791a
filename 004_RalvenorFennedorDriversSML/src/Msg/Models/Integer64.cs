/*
 * Holds a signed 64-bit integer as an SML element and converts it to and from its binary form.
 * Both the Value setter and the constructors that take a value store it through SetValue into the
 * base field _IntValue and mark it as present. Encode emits a type-length byte and eight
 * big-endian bytes, or a single optional marker when an optional element has no value, and it
 * throws when a required element is empty. Decode checks the first byte for the optional marker
 * and the integer type bits, then reads the remaining length through the base ToValue.
 */
using System.IO;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    /// Settings
    ///   SML_name = Integer64;
    ///   SML_typeID = 0109;
    ///   SML_typeTL = 0109;
    /// </summary>
    public sealed class Integer64 : SMLIntegerBase
    {
        #region Constants
        public const string ConstSMLObjName = "Integer64";
        /// <summary>
        /// This type-length byte leads every encoded value. Decode checks only the integer type
        /// bits, so shorter integer encodings are read too.
        /// </summary>
        public const byte ConstTLField = 0x59;
        #endregion
 
        #region Properties

        public long Value
        {
            // Returns the stored long directly, because no narrowing is needed for this width.
            get { return _IntValue; }
            set { SetValue(value); }
        }

        #endregion

        #region Constructor

        public Integer64()
        {
            // The parameterless and value constructors use the resource element name and are never
            // optional. The internal constructors receive the element name, variable name and
            // optionality instead.
            this.SetMetaData(ConstSMLObjName, Properties.Resources.XML_EN_valInteger64, false);
        }

        internal Integer64(string xmlElemName, string varName, bool isOptional)
        {
            this.SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
        }

        internal Integer64(long value, string xmlElemName, string varName, bool isOptional)
        {
            this.SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            SetValue(value);
        }

        public Integer64(long value)
        {
            this.SetMetaData(ConstSMLObjName, Properties.Resources.XML_EN_valInteger64, false);
            SetValue(value);
        }

        #endregion

        #region Private Methods

        private void SetValue(long value)
        {
            _IntValue = value;
            IsAnyValueSet = true;
        }

        protected override string ValueHex(long value)
        {
            // Sixteen hex digits cover the full long, so -2 prints as FFFFFFFFFFFFFFFE.
            return value.ToString("X16");
        }

        #endregion
 
        #region Methods

        /// <summary>
        /// Encode contents of object to a SML Stream
        /// </summary>
        /// <returns>the SML Encoded stream</returns>
        public override MemoryStream Encode()
        {
            MemoryStream buffer = new MemoryStream();

            // is an Optional element and value is not set -> return stream with Optional marker
            if (IsOptional && !IsAnyValueSet)
            {
                buffer.WriteByte(SMLObject.ConstOptionalMarker);
                return buffer;
            }

            // Not an Optional element, any value not sey -> Error
            if (!IsAnyValueSet)
            {
                throw new SMLEncodeException(
                    string.Format(Properties.Resources.SMLEncodeException_NoValueSet,VarName, SMLObjectName));
            }

            // The value is written most significant byte first, with each cast keeping the low
            // eight bits of the shifted long. For example, 0x0102030405060708 becomes 59 01 02 03
            // 04 05 06 07 08.
            buffer.WriteByte(ConstTLField);
            buffer.WriteByte((byte)(_IntValue >> 56));
            buffer.WriteByte((byte)(_IntValue >> 48));
            buffer.WriteByte((byte)(_IntValue >> 40));
            buffer.WriteByte((byte)(_IntValue >> 32));
            buffer.WriteByte((byte)(_IntValue >> 24));
            buffer.WriteByte((byte)(_IntValue >> 16));
            buffer.WriteByte((byte)(_IntValue >> 8));
            buffer.WriteByte((byte)(_IntValue));

            return buffer;
        }

        public override void Decode(MemoryStream stream)
        {
            uint tl = (uint)stream.ReadByte();

            // Not an optional element, but supplied value is
            if (!IsOptional && tl == ConstOptionalMarker)
            {
                // A required member must carry a real value, so the marker is an error here rather
                // than a missing value.
                throw new SMLDecodeException(
                    string.Format(Properties.Resources.SMLDecodeException_MemberNotOptional, VarName, SMLObjectName));
            }

            // Optional element supplied (really not present)
            if (tl == ConstOptionalMarker)
            {
                return;
            }

            IsAnyValueSet = true;

            if ((tl & ConstTLInteger) != ConstTLInteger)
            {
                throw new SMLDecodeException("Not a Integer value");
            }
            // One is subtracted because the length field counts the type-length byte itself. A
            // masked length of 9 leaves 8 value bytes for ToValue.
            int valueLength = ((int)tl & ConstLengthMask) - 1;

            _IntValue = ToValue(stream, valueLength);
        }

        #endregion
    }
}
