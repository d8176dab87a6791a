/*
 * Base for octet-string members. The bytes come from a byte array, from an ASCII string, or from a
 * hex string that starts with "0x". Encode writes a header whose length value counts the data
 * bytes plus the header bytes. The header carries one length nibble per byte, and every byte
 * except the last has the continuation bit 0x80 set. Decode rebuilds that length from the nibbles
 * and subtracts the header size to get the data size. Derived classes can set _CanBeLengthZero so
 * that a lone 0x01 decodes as an empty string instead of an absent member.
 */
using System;
using System.IO;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    //
    // Tag(Length)#ByteArray, values not set and optional: Tag==0x01
    //
    public abstract class SMLByteArrayBase : SMLObject
    {
        public byte[] Value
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
        private byte[] _Value { get; set; }
        /// <summary>
        /// When true, Decode skips the optional-marker checks, so 0x01 falls through as an
        /// octet-string header of length 1 with zero data bytes.
        /// </summary>
        protected bool _CanBeLengthZero { get; set; }

        public string ValueHex
        {
            get
            {
                // Returns an empty string for null, empty and unset values alike.
                if ((_Value == null) || (_Value.Length == 0) || (!IsAnyValueSet)) return "";
                System.Text.StringBuilder hex = new System.Text.StringBuilder();
                // Format each byte as a hexadecimal string.
                foreach (byte b in _Value)
                {
                    hex.AppendFormat("{0:X2}", b);
                }
                return hex.ToString();
            }
        }

        public string VisibleValue
        {
            get
            {
                if ((_Value == null) || (_Value.Length == 0)) return "";
                // Decodes as ASCII, so any byte above 0x7F shows as '?'.
                return System.Text.Encoding.ASCII.GetString(_Value);
            }
        }

        public void SetValue(string octetString)
        {
            // The prefix test is case-sensitive: "0x0A1B" gives the bytes 0A 1B, while "0X0A" and
            // "AB" are stored as their ASCII characters.
            if (octetString.StartsWith("0x"))
                _Value = GetBytesFromHexBinary(octetString.Substring(2));      /* string as Bytes converted from hex binary to byte array */
            else
                _Value = System.Text.Encoding.ASCII.GetBytes(octetString);  /* string as ASCII converted to byte array */
            IsAnyValueSet = true;
        }
        private void SetValue(byte[] octetStringBytes)
        {
            _Value = octetStringBytes;
            IsAnyValueSet = true;
        }
        public override MemoryStream Encode()
        {
            MemoryStream stream = new MemoryStream();
            int i, n = 1;
            if (IsOptional && !IsAnyValueSet)
            {
                stream.WriteByte(ConstTLOptional);
                return stream;
            }
            if (!IsAnyValueSet) throw new SMLEncodeException(String.Format(Properties.Resources.SMLEncodeException_NoValueSet, VarName, SMLObjectName));

            // Finds the header size i: the length value, which is the data count plus i, must fit
            // in 4*i bits. For 14 bytes, i is 1 and the header is 0x0F. For 15 bytes, i is 2,
            // because 16-1-1=14 is less than 15.
            for (i = 1; ((Math.Pow(2, 4 * i)) - 1 - i) < _Value.Length; i++) ;
            for (n = i; n > 0; n--)
            {
                int PartDataField;
                if (n > 1) PartDataField = 0x80;
                else PartDataField = 0x00;
                // For 15 bytes the length is 17, written as 0x81 (continuation bit and high nibble
                // 1) and then 0x01; the type nibble stays 0 for an octet string.
                stream.WriteByte((byte)((PartDataField & 0xff) | ((_Value.Length + i >> ((n - 1) * 4)) & 0x0f)));
            }
            stream.Write(_Value, 0, _Value.Length);

            return stream;
        }

        public override void Decode(MemoryStream stream)
        {
            uint tlField;
            int length = 1, i;
            tlField = (uint)stream.ReadByte();
            if (!_CanBeLengthZero)
            {
                if ((!IsOptional) && (tlField == ConstTLOptional)) throw new SMLDecodeException(String.Format(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.SMLDecodeException_MemberNotOptional, VarName, SMLObjectName));
                if (tlField == ConstTLOptional) return;
            }

            // The flag is set before the type check, so a decode that throws can still leave the
            // member marked as set.
            IsAnyValueSet = true;
            // Bits 4 to 6 carry the type, which must be 0 for an octet string; the continuation
            // bit 0x80 is masked out.
            if ((tlField & 0x70) >> 4 != ConstTLOctetString) throw new SMLDecodeException("Not a OctetString value");
            i = (int)tlField & ConstLengthMask;
            // Each continuation byte appends a lower nibble and adds one to the header size. For
            // example, 0x81 0x01 gives 0x11=17 with a header of 2, which leaves 15 data bytes.
            while ((tlField & 0x80) == 0x80)
            {
                length++;
                tlField = (uint)stream.ReadByte();
                if (((tlField) & 0x70) >> 4 != 0) throw new SMLDecodeException("Not a OctetString value");
                i = (i << 4) | (int)(tlField & ConstLengthMask);
            }
            i = i - length;
            // Rejects a negative size and a size larger than the bytes left, for example header
            // 0x05 with only 2 bytes remaining.
            if ((i < 0) || (i > stream.Length - stream.Position)) throw new SMLDecodeException("OctetString length out of range");
            byte[] ba = new byte[i];
            stream.Read(ba, 0, ba.Length);

            _Value = ba;
        }

        protected byte[] GetBytesFromHexBinary(string hexNibbleString)
        {
            // An odd digit count such as "ABC" throws before any conversion, and Convert.ToByte
            // throws on characters that are not hex digits.
            if (hexNibbleString.Length % 2 != 0) throw new SMLDecodeException("Error hex nibble string length not even");
            byte[] bytes = new byte[hexNibbleString.Length / 2];
            for (int i = 0; i < hexNibbleString.Length / 2; i++)
                bytes[i] = Convert.ToByte(hexNibbleString.Substring(i * 2, 2), 16);
            return bytes;
        }
        public override string ToString()
        {
            // Unset prints just "(Optional)", without the object name.
            if (!IsAnyValueSet) return SMLObject.ConstOptional;
            return SMLObjectName + "(" + ValueHex + ")";
        }
    }
}
