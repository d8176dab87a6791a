/*
 * Holds a signed 16-bit SML integer in the Int64 field it inherits. Encode writes 0x53 and then
 * the two value bytes, high byte first. Decode accepts other integer lengths too: it takes the
 * byte count from the length nibble and has the base class's ToValue read those bytes with sign
 * extension. The Value getter narrows the stored number back to short.
 */
using System;
using System.IO;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public sealed class Integer16 : SMLIntegerBase
    {
        public const string ConstSMLObjName = "Integer16";
        /// <summary>
        /// Integer type 0x50 with length 3: the type-length byte plus two data bytes.
        /// </summary>
        public const byte ConstTLField = 0x53;

        public short Value
        {
            get
            {
                // Only the low 16 bits are kept, so a decoded 4-byte value of 0x00012345 reads
                // back as 0x2345.
                return (short)_IntValue;
            }
            set
            {
                SetValue(value);
            }
        }

        public Integer16()
            : base()
        {
            SetMetaData(ConstSMLObjName, Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valInteger16, false);
        }
        internal Integer16(string xmlElemNames, string varName, bool isOptional)
            : base()
        {
            SetMetaData(ConstSMLObjName, xmlElemNames, varName, isOptional);
        }
        internal Integer16(short value, string xmlElemNames, string varName, bool isOptional)
            : base()
        {
            SetMetaData(ConstSMLObjName, xmlElemNames, varName, isOptional);
            SetValue(value);
        }
        public Integer16(short value)
            : base()
        {
            SetMetaData(ConstSMLObjName, Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valInteger16, false);
            SetValue(value);
        }

        private void SetValue(short value)
        {
            _IntValue = value;
            IsAnyValueSet = true;
        }

        protected override string ValueHex(long value)
        {
            // Formats through short, so -2 prints as "FFFE" and not as sixteen hex digits.
            return ((short)value).ToString("X4");
        }

        public override MemoryStream Encode()
        {
            MemoryStream stream = new MemoryStream();
            if (IsOptional && (!IsAnyValueSet))
            {
                stream.WriteByte(ConstTLOptional);
                return stream;
            }
            if (!IsAnyValueSet) throw new SMLEncodeException(String.Format(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.SMLEncodeException_NoValueSet, VarName, SMLObjectName));
            stream.WriteByte(ConstTLField);
            // Big-endian output, for example 0x1234 gives 53 12 34 and -2 gives 53 FF FE.
            stream.WriteByte((byte)(_IntValue >> 8));
            stream.WriteByte((byte)(_IntValue));
            return stream;
        }

        public override void Decode(MemoryStream stream)
        {
            uint tlField;
            int length;
            tlField = (uint)stream.ReadByte();
            if ((!IsOptional) && (tlField == ConstTLOptional)) throw new SMLDecodeException(String.Format(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.SMLDecodeException_MemberNotOptional, VarName, SMLObjectName));
            if (tlField == ConstTLOptional) return;
            IsAnyValueSet = true;
            // Only the 0x50 bits of the first byte are tested, so the low nibble alone decides how
            // many bytes are read next.
            if ((tlField & ConstTLInteger) != ConstTLInteger) throw new SMLDecodeException("Not a Integer value");
            // The length nibble counts the type-length byte: 0x53 gives 2 data bytes, 0x52 gives
            // 1, and 0x51 gives 0, which ToValue rejects.
            length = ((int)(tlField & ConstLengthMask)) - 1;
            _IntValue = ToValue(stream, length);
        }
    }
}
