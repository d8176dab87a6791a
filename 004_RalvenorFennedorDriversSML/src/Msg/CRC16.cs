namespace Ralvenor.Fennedor.Drivers.SML.Msg
{
    using System;

    /// <summary>
    /// CRC-16/X-25 as SML uses it (reflected polynomial 0x8408, initial value 0xFFFF, final XOR
    /// 0xFFFF). The result is returned byte-swapped, because every caller writes it high byte first;
    /// that puts the X-25 value low byte first on the wire, as SML devices send it.
    /// Check value of "123456789": 0x6E90.
    /// </summary>
    public class CRC16
    {
        #region Constants

        private const ushort ConstPolynomial = 0x8408;
        private const ushort ConstInitValue = 0xFFFF;
        private const ushort ConstFinalXor = 0xFFFF;

        #endregion

        #region Fields

        private static readonly ushort[] _Table = CreateTable();

        private ushort _Crc = ConstInitValue;

        #endregion

        #region Static methods

        /// <summary>
        /// Computes the checksum over all bytes of the buffer.
        /// </summary>
        /// <param name="data">Bytes to check.</param>
        /// <returns>The byte-swapped CRC-16/X-25.</returns>
        public static ushort Compute(byte[] data)
        {
            return Compute(data, 0, data.Length);
        }

        /// <summary>
        /// Computes the checksum over a range of the buffer.
        /// </summary>
        /// <param name="data">Bytes to check.</param>
        /// <param name="offset">First byte of the range.</param>
        /// <param name="count">Number of bytes.</param>
        /// <returns>The byte-swapped CRC-16/X-25.</returns>
        public static ushort Compute(byte[] data, int offset, int count)
        {
            return Finish(Update(ConstInitValue, data, offset, count));
        }

        /// <summary>
        /// Raw register update of the reflected 0x8408 CRC: no final XOR, no byte swap.
        /// </summary>
        /// <param name="crc">Register value to start from.</param>
        /// <param name="data">Bytes to add.</param>
        /// <param name="offset">First byte of the range.</param>
        /// <param name="count">Number of bytes.</param>
        /// <returns>The new register value.</returns>
        internal static ushort Update(ushort crc, byte[] data, int offset, int count)
        {
            for (int i = offset; i < offset + count; i++)
            {
                crc = (ushort)((crc >> 8) ^ _Table[(crc ^ data[i]) & 0xFF]);
            }

            return crc;
        }

        private static ushort Finish(ushort crc)
        {
            crc ^= ConstFinalXor;
            return (ushort)((crc << 8) | (crc >> 8));
        }

        private static ushort[] CreateTable()
        {
            ushort[] table = new ushort[256];

            for (int i = 0; i < 256; i++)
            {
                ushort value = (ushort)i;
                for (int bit = 0; bit < 8; bit++)
                {
                    value = (value & 1) != 0 ? (ushort)((value >> 1) ^ ConstPolynomial) : (ushort)(value >> 1);
                }
                table[i] = value;
            }

            return table;
        }

        #endregion

        #region Instance methods

        /// <summary>
        /// Starts a new checksum.
        /// </summary>
        public void Reset()
        {
            _Crc = ConstInitValue;
        }

        /// <summary>
        /// Adds one byte to the running checksum.
        /// </summary>
        /// <param name="b">Byte to add.</param>
        public void ComputeByte(byte b)
        {
            _Crc = Update(_Crc, new byte[] { b }, 0, 1);
        }

        /// <summary>
        /// Returns the checksum of all bytes added since the last reset, as Compute gives it.
        /// </summary>
        /// <returns>The byte-swapped CRC-16/X-25.</returns>
        public ushort ComputeEnd()
        {
            return Finish(_Crc);
        }

        #endregion
    }
}
