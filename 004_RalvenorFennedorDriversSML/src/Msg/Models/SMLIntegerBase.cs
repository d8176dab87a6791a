/*
 * Base for signed integer members. It stores the value as an Int64, and ToValue turns 1 to 8
 * big-endian bytes from the stream into that value with sign extension. ToString uses the derived
 * class's ValueHex to choose the hex width.
 */
using System;
using System.IO;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public abstract class SMLIntegerBase : SMLObject
    {
        protected Int64 _IntValue;

        protected abstract string ValueHex(Int64 value);

        protected Int64 ToValue(MemoryStream stream, int length)
        {
            byte[] littleEndianBytes = new byte[8];
            // Sizes from 1 to 8 are accepted; 0 or more than 8 throws.
            if ((length < 1) || (length > littleEndianBytes.Length)) throw new SMLDecodeException("Integer length out of range");
            byte[] bigEndianBytes = new byte[length];
            int destIndex = 0;
            stream.Read(bigEndianBytes, 0, bigEndianBytes.Length);
            // A set top bit fills the buffer with 0xFF first, which sign-extends the value. For
            // example, FF FE decodes to -2 and 00 FE decodes to 254.
            if ((bigEndianBytes[0] & 0x80) == 0x80)
            {
                for (int fillIndex = 0; fillIndex < littleEndianBytes.Length; fillIndex++) littleEndianBytes[fillIndex] = 0xff;
            }
            // Reverses the bytes into least-significant-first order for BitConverter.ToInt64,
            // which reads them in the machine's byte order.
            for (int sourceIndex = bigEndianBytes.Length - 1; sourceIndex >= 0; sourceIndex--) littleEndianBytes[destIndex++] = bigEndianBytes[sourceIndex];
            return BitConverter.ToInt64(littleEndianBytes, 0);
        }

        public override string ToString()
        {
            if (!IsAnyValueSet) return SMLObject.ConstOptional;
            return string.Format("{0}({1})", SMLObjectName, ValueHex(_IntValue));
        }
    }
}
