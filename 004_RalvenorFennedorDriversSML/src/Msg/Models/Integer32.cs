/*
 * Holds a signed 32-bit integer as an SML element and converts it to and from its binary form. The
 * value is stored widened to long in the base field _IntValue. Every constructor that takes a
 * value, and the Value setter, go through SetValue, which also flags the value as present. Encode
 * writes a fixed type-length byte and then four big-endian bytes, or a lone optional marker when
 * an optional element has no value. Decode reads the type-length byte first and passes the
 * remaining length to the base ToValue.
 */
using System.IO;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    /// Settings
    ///   SML_name = Integer32;
    ///   SML_typeID = 0101;
    ///   SML_typeTL = 0101;
    /// </summary>
    public sealed class Integer32 : SMLIntegerBase
    {
        #region Constants
        public const string ConstSMLObjName = "Integer32";
        /// <summary>
        /// This type-length byte is written before every encoded value. Decode does not compare
        /// against it: it accepts any byte that carries the integer type bits.
        /// </summary>
        public const byte ConstTLField = 0x55;
        #endregion

        #region Public Properties

        public int Value
        {
            // Truncates the stored long back to int. For values set through SetValue nothing is
            // lost, since they started as an int.
            get { return (int)_IntValue; }
            set { SetValue(value); }
        }

        #endregion

        #region Constructors

        public Integer32()
        {
            // The public constructors use the resource element name and are never optional. The
            // internal ones take the element name, variable name and optionality from the caller.
            this.SetMetaData(ConstSMLObjName, Properties.Resources.XML_EN_valInteger32, false);
        }

        internal Integer32(string xmlElemName, string varName, bool isOptional)
        {
            this.SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
        }

        internal Integer32(int value, string xmlElemName, string varName, bool isOptional)
        {
            this.SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            SetValue(value);
        }

        public Integer32(int value)
        {
            this.SetMetaData(ConstSMLObjName, Properties.Resources.XML_EN_valInteger32, false);
            SetValue(value);
        }

        #endregion

        #region Private Methods

        private void SetValue(int value)
        {
            // Setting a value always raises IsAnyValueSet, which decides whether Encode writes the
            // number, the optional marker or throws.
            _IntValue = (long)value;
            IsAnyValueSet = true;
        }

        protected override string ValueHex(long value)
        {
            // Casting to int first keeps the text at eight digits. For example, -2 gives FFFFFFFE,
            // whereas formatting the long directly would give a sixteen-digit string.
            return ((int)value).ToString("X8");
        }

        #endregion

        #region Public Methods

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

            // Bytes go out most significant first, and each byte cast keeps the low eight bits of
            // the shifted value. For example, 0x12345678 becomes 55 12 34 56 78, and -2 becomes 55
            // FF FF FF FE.
            buffer.WriteByte(ConstTLField);
            buffer.WriteByte((byte)(_IntValue >> 24));
            buffer.WriteByte((byte)(_IntValue >> 16));
            buffer.WriteByte((byte)(_IntValue >> 8));
            buffer.WriteByte((byte)(_IntValue));

            return buffer;
        }

        public override void Decode(MemoryStream stream)
        {
            uint tl = (uint)stream.ReadByte();

            // An omitted marker is accepted only for optional members. For an optional member the
            // method returns early and leaves the value flag as it was.
            if (!IsOptional && tl == ConstOptionalMarker)
            {
                throw new SMLDecodeException(
                    string.Format(Properties.Resources.SMLDecodeException_MemberNotOptional, VarName, SMLObjectName));
            }

            if (tl == ConstOptionalMarker)
            {
                return;
            }

            IsAnyValueSet = true;

            if ((tl & ConstTLInteger) != ConstTLInteger)
            {
                throw new SMLDecodeException("Not a Integer value");
            }

            // One is subtracted because the length in the type-length byte counts that byte
            // itself. A masked length of 5 leaves 4 value bytes to read.
            int valueLength = ((int)tl & ConstLengthMask) - 1;

            _IntValue = ToValue(stream, valueLength);

        }
        #endregion
    }
}
