/*
 * Holds one boolean SML value and converts it to and from its byte encoding. A set value encodes
 * as the type-length byte 0x42 followed by one byte, 1 or 0. An unset optional member encodes as
 * the one-byte optional marker, and an unset mandatory member throws. Decode reads the first byte,
 * accepts the marker only when the member is optional, and otherwise requires exactly 0x42 before
 * reading the value byte.
 */
using System;
using System.IO;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public sealed class Bool : SMLObject
    {
        public const string ConstSMLObjName = "SML_Boolean";
        /// <summary>
        /// Boolean type nibble 0x40 with length 2, because the length counts the type-length byte
        /// itself plus one value byte.
        /// </summary>
        public const uint ConstTLField = 0x42;
        private bool _Value;
        public bool Value
        {
            get
            {
                return _Value;
            }
            set
            {
                SetValue(value);
            }
        }
        public Bool()
            : base()
        {
            SetMetaData(ConstSMLObjName, Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valBoolean, false);
        }
        internal Bool(string xmlElemName, string varName, bool isOptional)
            : base()
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
        }
        internal Bool(bool value, string xmlElemName, String varName, bool isOptional)
            : base()
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            SetValue(value);
        }
        public Bool(bool value)
            : base()
        {
            SetMetaData(ConstSMLObjName, Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valBoolean, false);
            SetValue(value);
        }
        private void SetValue(bool value)
        {
            _Value = value;
            // This flag decides whether Encode writes the value, writes the optional marker, or
            // throws.
            IsAnyValueSet = true;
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
            stream.WriteByte((byte)ConstTLField);
            if (Value) stream.WriteByte(1); else stream.WriteByte(0);
            return stream;
        }

        public override void Decode(MemoryStream stream)
        {
            uint tlField;
            tlField = (uint)stream.ReadByte();
            if ((!IsOptional) && (tlField == ConstTLOptional)) throw new SMLDecodeException(String.Format(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.SMLDecodeException_MemberNotOptional, VarName, SMLObjectName));
            if (tlField == ConstTLOptional) return;
            // The flag is set before the type check, so a wrong first byte throws while the object
            // already reports a value as set.
            IsAnyValueSet = true;
            if (tlField != ConstTLField) throw new SMLDecodeException("Not a SML_Booelan value");
            // Any nonzero byte reads as true, and so does -1, which ReadByte returns at the end of
            // the stream.
            _Value = (stream.ReadByte() != 0);
        }

        public override string ToString()
        {
            // An unset object prints as "SML_Boolean(null)".
            if (!IsAnyValueSet) return SMLObjectName + "(null)";
            return string.Format("{0}({1})", SMLObjectName, Value.ToString());
        }
    }
}
