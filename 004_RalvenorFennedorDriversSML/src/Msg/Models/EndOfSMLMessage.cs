/*
 * Represents the single 0x00 byte that ends an SML message. The parameterless constructor marks
 * the object as set with value 0, but the other constructor leaves it unset until Decode succeeds.
 * Encode writes 0x00 whatever the state or optional flag, and Decode rejects any other byte.
 */
using System;
using System.IO;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public sealed class EndOfSMLMessage : SMLObject
    {
        public const string ConstSMLObjName = "EndOfSMLMessage";
        private Byte value;
        public EndOfSMLMessage()
            : base()
        {
            SetMetaObjName(ConstSMLObjName);
            value = 0x00;
            IsAnyValueSet = true;
        }
        public EndOfSMLMessage(string xmlElemNames, string varName, bool isOptional)
            : base()
        {
            SetMetaData(ConstSMLObjName, xmlElemNames, varName, isOptional);
        }


        public override MemoryStream Encode()
        {
            MemoryStream stream = new MemoryStream();
            stream.WriteByte(0x00);
            return stream;
        }

        public override void Decode(MemoryStream stream)
        {
            value = (byte)stream.ReadByte();
            if (value != 0x00) throw new SMLDecodeException(SMLObjectName + " invalid value");
            IsAnyValueSet = true;
        }

        public override string ToString()
        {
            // Prints the byte as two hex digits, for example "EndOfSMLMessage(00)".
            return String.Format("{0}({1})", SMLObjectName, value.ToString("X2"));
        }
    }
}
