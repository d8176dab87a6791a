/*
 * Encodes the end command payload: the running byte sum of the update file as four bytes.
 */
using System;
using System.IO;
using Ralvenor.Fennedor.Drivers.DLT645.Data.Base;
using Ralvenor.Fennedor.Drivers.DLT645.Model;

namespace Ralvenor.Fennedor.Drivers.DLT645.Data
{
    public class DataFrameUpgradeCmdEnd : DataProtBase
    {
        private long _cummulativeFileSum;

        public DataFrameUpgradeCmdEnd(ProtocolSettings settings, long cummulativeFileSum)
            : base(settings)
        {
            this._cummulativeFileSum = cummulativeFileSum;
        }

        protected override void EncodeDataImplementation(MemoryStream stream)
        {
            // Only the lowest four of the eight bytes from the long are kept. On a little-endian
            // host, a sum of 0x123456789 is written as 89 67 45 23.
            var sumBytes = BitConverter.GetBytes(_cummulativeFileSum);
            for (int i = 0; i < 4; ++i) //always 4 bytes must be written!
            {
                stream.WriteByte(sumBytes.Length > i ? sumBytes[i] : (byte)0);
            }
        }
    }
}
