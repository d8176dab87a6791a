using System.Collections.Generic;
using System.IO;
using Ralvenor.Fennedor.Drivers.DLT645.Data.Base;
using Ralvenor.Fennedor.Drivers.DLT645.Model;

namespace Ralvenor.Fennedor.Drivers.DLT645.Data
{
    /// <summary>
    /// AddressFields(6 byte) + Control Code (1 byte) + LengthFields (2 byte)
    /// </summary>
    public class CommonInitializationFrame : DataProtBase
    {
        /// <summary>
        /// Maps to control codes 0x11 and 0x14. A successful reply to a write comes back as 0x94.
        /// </summary>
        public enum ControlCodeType
        {
            ReadOutData = 0,
            WriteData = 1
        };

        const byte CONST_START_BYTES = 0x68;
        static readonly byte[] CONST_ADDRESS_FIELDS_OPTICAL = new byte[] { 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA };
        static readonly byte[] CONST_ADDRESS_FIELDS_RS485 = new byte[] { 0xFF, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA };

        const byte CONST_CONTROL_CODE_READOUT_DATA = 0x11;
        const byte CONST_CONTROL_CODE_WRITE_DATA = 0x14;

        Dictionary<ControlCodeType, byte> _controlCodeLookupTable = new Dictionary<ControlCodeType, byte>()
        {
            {ControlCodeType.ReadOutData, CONST_CONTROL_CODE_READOUT_DATA},
            {ControlCodeType.WriteData, CONST_CONTROL_CODE_WRITE_DATA}
        };

        private ControlCodeType _controlCode { get; }
        public long PositionOfLengthLowByte { get; private set; }     //calculated on EncodeData!
        public long PositionOfLengthHighByte { get; private set; }    //calculated on EncodeData!

        public CommonInitializationFrame(ProtocolSettings settings, ControlCodeType controlCode)
            : base(settings)
        {
            this._controlCode = controlCode;
        }

        protected override void EncodeDataImplementation(MemoryStream stream)
        {
            //Start Symbol 1
            stream.WriteByte(CONST_START_BYTES);

            // Any channel other than Optical uses the RS485 address bytes.
            if(Settings.ComChannel == ComChannelType.Optical)
                stream.Write(CONST_ADDRESS_FIELDS_OPTICAL, 0, CONST_ADDRESS_FIELDS_OPTICAL.Length);
            else
                stream.Write(CONST_ADDRESS_FIELDS_RS485, 0, CONST_ADDRESS_FIELDS_RS485.Length);
   
            //Start Symbol 2
            stream.WriteByte(CONST_START_BYTES);

            //Control Code 1Byte
            stream.WriteByte(_controlCodeLookupTable[_controlCode]);

            //Length Field, 2Byte, will be modified later after all others fields has been encoded!
            PositionOfLengthLowByte = stream.Position;
            stream.WriteByte(0xCA); //storing LowByte with defined default, will be modified later
            PositionOfLengthHighByte = stream.Position;
            stream.WriteByte(0xFE); //storing HighByte with defined default, will be modified later
        }
    }
}
