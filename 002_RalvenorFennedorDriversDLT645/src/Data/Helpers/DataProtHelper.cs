/*
 * Post-processes an encoded frame in its MemoryStream. It patches the two length bytes, adds 0x33
 * to each data-field byte, and sums the bytes for the checksum. The two writing helpers leave the
 * position at the end so the caller can keep appending.
 */
using System;
using System.IO;
using System.Linq;

namespace Ralvenor.Fennedor.Drivers.DLT645.Data.Helpers
{
    public static class DataProtHelper
    {
        const byte CONST_PADDING_BYTES_VALUE = 0x33;

        public static void UpdateLengthFieldsInStream(MemoryStream stream, long dataLength, long posLengthLowByte, long posLengthHighByte)
        {
            // For example, a length of 1036 (0x040C) gives low byte 0x0C and high byte 0x04 on a
            // little-endian host. Any length above 65535 loses its upper bytes.
            var lengthBytes = BitConverter.GetBytes(dataLength);
            byte lowByte = lengthBytes.Length > 0 ? lengthBytes[0] : (byte)0;
            byte highByte = lengthBytes.Length > 1 ? lengthBytes[1] : (byte)0;

            //L-LowByte
            stream.Position = posLengthLowByte;
            stream.WriteByte(lowByte);

            //L-HighByte
            stream.Position = posLengthHighByte;
            stream.WriteByte(highByte);

            stream.Seek(0, SeekOrigin.End); //Set position at the end of the datastream...
        }

        internal static void ApplyDataFieldPadding(MemoryStream stream, long dataFirstPos, long dataLastPos)
        {
            stream.Position = dataFirstPos;
            while (stream.Position <= dataLastPos)
            {
                var currentPos = stream.Position;
                // The addition wraps modulo 256: 0xF0 + 0x33 = 0x123, which keeps 0x23.
                var newByte = BitConverter.GetBytes(stream.ReadByte() + CONST_PADDING_BYTES_VALUE)[0];
                stream.Position = currentPos;
                stream.WriteByte(newByte);
            }
            stream.Seek(0, SeekOrigin.End);
        }

        internal static byte CalculateChecksum(MemoryStream stream)
        {
            // Sums every byte in the stream regardless of the current position and keeps the low
            // byte, so 0xFF + 0x02 yields 0x01.
            return BitConverter.GetBytes(stream.ToArray().Select(x => (long)x).Sum())[0];

        }
    }
}
