/*
 * Encodes the 12-byte header that opens every data field: a one-byte frame id, three fixed
 * identification bytes, then a fixed four-byte password and a fixed four-byte operator id. It is
 * written directly after the initialization frame, so its bytes fall inside the length and padding
 * range.
 */
using System.IO;
using Ralvenor.Fennedor.Drivers.DLT645.Data.Base;
using Ralvenor.Fennedor.Drivers.DLT645.Model;

namespace Ralvenor.Fennedor.Drivers.DLT645.Data
{
    public class CommonDataFrameHeader : DataProtBase
    {
        const byte CONST_IDENT_CODE_DI1 = 0x00;
        const byte CONST_IDENT_CODE_DI2 = 0x03;
        const byte CONST_IDENT_CODE_DI3 = 0xF9;
        static readonly byte[] CONST_PASSWORD = new byte[] { 0x89, 0x03, 0x03, 0x03 };  //4 bytes
        static readonly byte[] CONST_OPERATOR_ID = new byte[] { 0x44, 0x33, 0x22, 0x11 };    //4 bytes

        /// <summary>
        /// Written as given. Callers pass 0x00 for the init command, 1 and upward for data frames,
        /// and 0xFF for the end command.
        /// </summary>
        private byte _currentFrameId;

        public CommonDataFrameHeader(ProtocolSettings settings, byte currentFrameId)
            : base(settings)
        {
            this._currentFrameId = currentFrameId;
        }

        protected override void EncodeDataImplementation(MemoryStream stream)
        {
            //FrameID - Frame counter: 00-FF:MUC
            stream.WriteByte(_currentFrameId);

            //digit identification (tens of thousands, thousands, hundreds, tens, ones) 00 03 F9 - LowByte, HighByte, ID (tens of thousands, thousands)
            stream.WriteByte(CONST_IDENT_CODE_DI1);
            stream.WriteByte(CONST_IDENT_CODE_DI2);
            stream.WriteByte(CONST_IDENT_CODE_DI3);

            //Password
            stream.Write(CONST_PASSWORD, 0, CONST_PASSWORD.Length);

            //Operator-ID, BCD
            stream.Write(CONST_OPERATOR_ID, 0, CONST_PASSWORD.Length);
        }
    }
}
