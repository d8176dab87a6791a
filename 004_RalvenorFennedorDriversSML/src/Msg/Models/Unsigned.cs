/*
 * Four sealed classes wrap unsigned integers of 8, 16, 32 and 64 bits as SML values. Each keeps
 * its number in the inherited _UIntValue field, alongside the IsAnyValueSet flag that records
 * whether a value exists. A value constructor or the Value setter stores the number and raises
 * that flag. Encode then writes the class's own type-length byte followed by the value, most
 * significant byte first, or a lone optional marker for an optional member left unset. Decode
 * reads a type-length byte and accepts the optional marker only for optional members. The three
 * wider classes rebuild the number from as many bytes as that byte announces, while Unsigned8
 * demands its exact type-length byte and reads one byte.
 */
using System;
using System.IO;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public sealed class Unsigned16 : SMLUnsignedBase
    {
        public const string ConstSMLObjName = "Unsigned16";
        public const byte ConstTLField = 0x63;

        /// <summary>
        /// The getter returns only the low 16 bits, because Decode takes its byte count from the
        /// received type-length byte rather than from this class's width.
        /// </summary>
        public UInt16 Value
        {
            get { return (UInt16)_UIntValue; }
            set { SetValue(value); }
        }

        /// <summary>
        /// Public constructors use a fixed resource element name and mark the member as required,
        /// so Encode throws until a value has been set.
        /// </summary>
        public Unsigned16()
        {
            SetMetaData(ConstSMLObjName, Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valUnsigned16, false);
        }

        /// <summary>
        /// Internal overloads let the enclosing structure supply the element name, the variable
        /// name and whether the member may be omitted.
        /// </summary>
        internal Unsigned16(String xmlElemName, String varName, Boolean isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
        }

        internal Unsigned16(UInt16 value, String xmlElemName, String varName, Boolean isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            SetValue(value);
        }

        public Unsigned16(UInt16 value)
        {
            SetMetaData(ConstSMLObjName, Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valUnsigned16, false);
            SetValue(value);
        }

        /// <summary>
        /// Takes a UInt32, so the UInt16 argument widens without loss. Raising IsAnyValueSet is
        /// what lets Encode write the value instead of throwing or writing the optional marker.
        /// </summary>
        private void SetValue(UInt32 value)
        {
            _UIntValue = value;
            IsAnyValueSet = true;
        }

        /// <summary>
        /// The parameter is ignored and the stored value is padded to four hex digits, e.g. 255
        /// gives "00FF".
        /// </summary>
        protected override string ValueHex(ulong value)
        {
            return _UIntValue.ToString("X4");
        }


        public override MemoryStream Encode()
        {
            MemoryStream stream = new MemoryStream();

            // An optional member with no value is written as the single optional marker byte, with
            // no payload.
            if (IsOptional && !IsAnyValueSet)
            {
                // Optional value and no value set
                stream.WriteByte(ConstTLOptional);
                return (stream);
            }

            // A required member with no value cannot be encoded; the exception message names the
            // variable and the object type.
            if (!IsAnyValueSet)
            {
                throw new SMLEncodeException(String.Format(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.SMLEncodeException_NoValueSet, VarName, SMLObjectName));
            }

            // The value goes out big-endian after the type-length byte, e.g. 0x1234 becomes 0x63,
            // 0x12, 0x34.
            stream.WriteByte(ConstTLField);
            stream.WriteByte((byte)(_UIntValue >> 8));
            stream.WriteByte((byte)(_UIntValue >> 0));
            return (stream);
        }

        public override void Decode(MemoryStream stream)
        {
            UInt32 tlField;
            tlField = (UInt32)stream.ReadByte();
            // The required check must come before the optional early return; otherwise a missing
            // required member would pass silently.
            if ((!IsOptional) && (tlField == ConstTLOptional))
            {
                throw new SMLDecodeException(String.Format(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.SMLDecodeException_MemberNotOptional, VarName, SMLObjectName));
            }

            // An absent optional member leaves the stored value and the flag exactly as they were
            // before the call.
            if (tlField == ConstTLOptional)
            {
                return;
            }

            IsAnyValueSet = true;
            if ((tlField & ConstTLUnsigned) != ConstTLUnsigned)
            {
                throw new SMLDecodeException("Not a Unsigned value");
            }

            // Cleared first because the loop below only ORs bits in, and leftovers from an earlier
            // value would otherwise survive.
            _UIntValue = 0;
            // The loop reads one byte fewer than the length in the type-length byte, since that
            // length counts the type-length byte itself. For a length of 3, i runs 1 then 0, so
            // the first byte lands in bits 8–15 and the second in bits 0–7.
            for (int i = (int)((tlField & ConstLengthMask) - 1) - 1; i >= 0; i--)
            {
                // ReadByte returns an int, and the mask keeps only its low 8 bits before the
                // shift.
                _UIntValue |= (((UInt64)stream.ReadByte()) & 0x000000FF) << i * 8;
            }
        }
    }

    public sealed class Unsigned32 : SMLUnsignedBase
    {
        public const string ConstSMLObjName = "Unsigned32";
        public const byte ConstTLField = 0x65;

        public UInt32 Value
        {
            // The cast keeps the low 32 bits of whatever Decode accumulated.
            get { return (UInt32)_UIntValue; }
            set { SetValue(value); }
        }

        public Unsigned32()
        {
            SetMetaData(ConstSMLObjName, Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valUnsigned32, false);
        }

        internal Unsigned32(String xmlElemName, String varName, Boolean isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
        }

        internal Unsigned32(UInt32 value, String xmlElemName, String varName, Boolean isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            SetValue(value);
        }

        public Unsigned32(UInt32 value)
        {
            SetMetaData(ConstSMLObjName, Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valUnsigned32, false);
            SetValue(value);
        }

        private void SetValue(UInt32 value)
        {
            _UIntValue = value;
            IsAnyValueSet = true;
        }

        protected override string ValueHex(ulong value)
        {
            // Padded to eight hex digits, e.g. 4096 gives "00001000".
            return _UIntValue.ToString("X8");
        }


        public override MemoryStream Encode()
        {
            MemoryStream stream = new MemoryStream();

            if (IsOptional && !IsAnyValueSet)
            {
                // Optional value and no value set
                stream.WriteByte(ConstTLOptional);
                return (stream);
            }

            if (!IsAnyValueSet)
            {
                throw new SMLEncodeException(String.Format(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.SMLEncodeException_NoValueSet, VarName, SMLObjectName));
            }

            stream.WriteByte(ConstTLField);
            // Four bytes from the highest down, e.g. 0x01020304 becomes 0x65, 0x01, 0x02, 0x03,
            // 0x04.
            stream.WriteByte((byte)(_UIntValue >> 24));
            stream.WriteByte((byte)(_UIntValue >> 16));
            stream.WriteByte((byte)(_UIntValue >> 8));
            stream.WriteByte((byte)(_UIntValue >> 0));
            return (stream);
        }

        public override void Decode(MemoryStream stream)
        {
            UInt32 tlField;
            tlField = (UInt32)stream.ReadByte();
            if ((!IsOptional) && (tlField == ConstTLOptional))
            {
                throw new SMLDecodeException(String.Format(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.SMLDecodeException_MemberNotOptional, VarName, SMLObjectName));
            }

            if (tlField == ConstTLOptional)
            {
                return;
            }

            IsAnyValueSet = true;
            // This checks only the unsigned type bits, so shorter unsigned encodings are also
            // accepted and read with their own length.
            if ((tlField & ConstTLUnsigned) != ConstTLUnsigned)
            {
                throw new SMLDecodeException("Not a Unsigned value");
            }

            _UIntValue = 0;
            for (int i = (int)((tlField & ConstLengthMask) - 1) - 1; i >= 0; i--)
            {
                _UIntValue |= (((UInt64)stream.ReadByte()) & 0x000000FF) << i * 8;
            }
        }
    }

    public sealed class Unsigned64 : SMLUnsignedBase
    {
        public const string ConstSMLObjName = "Unsigned64";
        public const byte ConstTLField = 0x69;

        public UInt64 Value
        {
            get { return _UIntValue; }
            set { SetValue(value); }
        }

        public Unsigned64()
        {
            SetMetaData(ConstSMLObjName, Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valUnsigned64, false);
        }

        internal Unsigned64(String xmlElemName, String varName, Boolean isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
        }

        internal Unsigned64(UInt64 value, String xmlElemName, String varName, Boolean isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            SetValue(value);
        }

        public Unsigned64(UInt64 value)
        {
            SetMetaData(ConstSMLObjName, Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valUnsigned64, false);
            SetValue(value);
        }

        /// <summary>
        /// This one takes a UInt64, so all 64 bits are stored unchanged.
        /// </summary>
        private void SetValue(UInt64 value)
        {
            _UIntValue = value;
            IsAnyValueSet = true;
        }

        protected override string ValueHex(ulong value)
        {
            // Padded to sixteen hex digits, so 1 gives fifteen zeros followed by "1".
            return _UIntValue.ToString("X16");
        }


        public override MemoryStream Encode()
        {
            MemoryStream stream = new MemoryStream();

            if (IsOptional && !IsAnyValueSet)
            {
                // Optional value and no value set
                stream.WriteByte(ConstTLOptional);
                return (stream);
            }

            if (!IsAnyValueSet)
            {
                throw new SMLEncodeException(String.Format(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.SMLEncodeException_NoValueSet, VarName, SMLObjectName));
            }

            stream.WriteByte(ConstTLField);
            // Eight bytes, shifted from 56 down to 0 in steps of 8, give the big-endian order.
            stream.WriteByte((byte)(_UIntValue >> 56));
            stream.WriteByte((byte)(_UIntValue >> 48));
            stream.WriteByte((byte)(_UIntValue >> 40));
            stream.WriteByte((byte)(_UIntValue >> 32));
            stream.WriteByte((byte)(_UIntValue >> 24));
            stream.WriteByte((byte)(_UIntValue >> 16));
            stream.WriteByte((byte)(_UIntValue >> 8));
            stream.WriteByte((byte)(_UIntValue >> 0));
            return (stream);
        }

        public override void Decode(MemoryStream stream)
        {
            UInt32 tlField;
            tlField = (UInt32)stream.ReadByte();
            if ((!IsOptional) && (tlField == ConstTLOptional))
            {
                throw new SMLDecodeException(String.Format(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.SMLDecodeException_MemberNotOptional, VarName, SMLObjectName));
            }

            if (tlField == ConstTLOptional)
            {
                return;
            }

            IsAnyValueSet = true;
            if ((tlField & ConstTLUnsigned) != ConstTLUnsigned)
            {
                throw new SMLDecodeException("Not a Unsigned value");
            }

            _UIntValue = 0;
            // With a length of 9, i runs from 7 down to 0, so the first byte read becomes the top
            // byte of the 64-bit value.
            for (int i = (int)((tlField & ConstLengthMask) - 1) - 1; i >= 0; i--)
            {
                _UIntValue |= (((UInt64)stream.ReadByte()) & 0x000000FF) << i * 8;
            }
        }
    }

    public sealed class Unsigned8 : SMLUnsignedBase
    {
        public const string ConstSMLObjName = "Unsigned8";
        public const byte ConstTLField = 0x62;

        public byte Value
        {
            // The stored value always fits here after SetValue, because SetValue accepts only a
            // byte.
            get { return (byte)_UIntValue; }
            set { SetValue(value); }
        }

        public Unsigned8()
        {
            SetMetaData(ConstSMLObjName, Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valUnsigned8, false);
        }

        internal Unsigned8(String xmlElemName, String varName, Boolean isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
        }

        internal Unsigned8(byte value, String xmlElemName, String varName, Boolean isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            SetValue(value);
        }

        public Unsigned8(byte value)
        {
            SetMetaData(ConstSMLObjName, Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valUnsigned8, false);
            SetValue(value);
        }

        private void SetValue(byte value)
        {
            _UIntValue = value;
            IsAnyValueSet = true;
        }

        protected override string ValueHex(ulong value)
        {
            // Two hex digits, e.g. 10 gives "0A".
            return _UIntValue.ToString("X2");
        }


        public override MemoryStream Encode()
        {
            MemoryStream stream = new MemoryStream();

            if (IsOptional && !IsAnyValueSet)
            {
                // Optional value and no value set
                stream.WriteByte(ConstTLOptional);
                return (stream);
            }

            if (!IsAnyValueSet)
            {
                throw new SMLEncodeException(String.Format(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.SMLEncodeException_NoValueSet, VarName, SMLObjectName));
            }

            stream.WriteByte(ConstTLField);
            // The mask leaves just the low byte, so 0x7F is written as 0x62, 0x7F.
            stream.WriteByte((byte)(_UIntValue & 0x00000000000000FF));
            return (stream);
        }

        public override void Decode(MemoryStream stream)
        {
            UInt32 tlField;
            tlField = (UInt32)stream.ReadByte();
            if ((!IsOptional) && (tlField == ConstTLOptional))
            {
                throw new SMLDecodeException(String.Format(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.SMLDecodeException_MemberNotOptional, VarName, SMLObjectName));
            }

            if (tlField == ConstTLOptional)
            {
                return;
            }

            IsAnyValueSet = true;
            // Unlike the wider classes, this requires the exact type-length byte, so any other
            // length or type is rejected.
            if (tlField != ConstTLField)
            {
                throw new SMLDecodeException("Not a Unsigned value");
            }

            // Exactly one payload byte follows, and it replaces the stored value directly without
            // any shifting.
            _UIntValue = (UInt64)stream.ReadByte();
        }

    }
}
