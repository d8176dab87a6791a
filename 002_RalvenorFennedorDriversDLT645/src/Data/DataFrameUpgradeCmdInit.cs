/*
 * Encodes the init command payload: four zero bytes, the file size as four bytes, then the file
 * name in ASCII with no length prefix or terminator.
 */
using System;
using System.IO;
using System.Text;
using Ralvenor.Fennedor.Drivers.DLT645.Data.Base;
using Ralvenor.Fennedor.Drivers.DLT645.Model;

namespace Ralvenor.Fennedor.Drivers.DLT645.Data
{
    public class DataFrameUpgradeCmdInit : DataProtBase
    {
        private long _fileSizeBytes;
        private string _fileName;

        static readonly byte[] CONST_NOT_USED_BYTES = new byte[4] { 0x00, 0x00, 0x00, 0x00 };

        public DataFrameUpgradeCmdInit(ProtocolSettings settings, long fileSizeBytes, string fileName)
            : base(settings)
        {
            this._fileSizeBytes = fileSizeBytes;
            this._fileName = fileName;
        }

        protected override void EncodeDataImplementation(MemoryStream stream)
        {
            stream.Write(CONST_NOT_USED_BYTES, 0, CONST_NOT_USED_BYTES.Length);

            // As with the end command, only the low four bytes are sent. The 260096-byte maximum,
            // 0x3F800, becomes 00 F8 03 00 on a little-endian host.
            var sizeBytes = BitConverter.GetBytes(_fileSizeBytes);
            for (int i = 0; i < 4; ++i) //always 4 bytes must be written!
            {
                stream.WriteByte(sizeBytes.Length > i ? sizeBytes[i] : (byte)0);
            }

            // Non-ASCII characters become '?'. The receiver learns the name's length only through
            // the frame length field.
            var nameBytes = Encoding.ASCII.GetBytes(_fileName);
            foreach (var nameByte in nameBytes)
            {
                stream.WriteByte(nameByte);
            }

        }
    }
}
