using System;
using System.IO;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public abstract class SMLIntegerBase : SMLObject
    {
        protected Int64 _IntValue;

        protected abstract string ValueHex(Int64 value);

        /// <summary>
        /// Reads a big-endian two's-complement value of 1 to 8 bytes and sign-extends it to 64
        /// bits. For bytes FF 85 the result is -123.
        /// </summary>
        protected Int64 ToValue(MemoryStream stream, int length)
        {
            byte[] same = new byte[8];
            if ((length < 1) || (length > same.Length)) throw new SMLDecodeException("Integer length out of range");
            byte[] nbe = new byte[length];
            int ds = 0;
            stream.Read(nbe, 0, nbe.Length);
            // A set top bit on the first byte means a negative value, so the upper bytes are
            // filled with 0xFF before copying.
            if ((nbe[0] & 0x80) == 0x80)
            {
                for (int nn = 0; nn < same.Length; nn++) same[nn] = 0xff;
            }
            // Reverses the byte order into little-endian, which BitConverter expects on common
            // platforms.
            for (int ss = nbe.Length - 1; ss >= 0; ss--) same[ds++] = nbe[ss];
            return BitConverter.ToInt64(same, 0);
        }

        public override string ToString()
        {
            if (!IsAnyValueSet) return SMLObject.ConstOptional;
            return string.Format("{0}({1})", SMLObjectName, ValueHex(_IntValue));
        }
    }
}
