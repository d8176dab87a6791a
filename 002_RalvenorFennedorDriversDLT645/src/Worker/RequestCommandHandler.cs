/*
 * Builds the three upgrade request frames as byte arrays. Each one encodes three parts into one
 * MemoryStream, in order: an initialization frame with the write-data control code, a 12-byte
 * header carrying the frame id, and the command's payload. FinishStream then patches the length,
 * pads the data field, and appends the checksum and end byte. The frame objects record their
 * stream positions during EncodeData, so those positions are valid only after all three EncodeData
 * calls.
 */
using System.IO;
using Ralvenor.Fennedor.Drivers.DLT645.Data;
using Ralvenor.Fennedor.Drivers.DLT645.Data.Helpers;
using Ralvenor.Fennedor.Drivers.DLT645.Model;

namespace Ralvenor.Fennedor.Drivers.DLT645.Worker
{
    internal class RequestCommandHandler
    {
        public byte[] GetCmdUpgradeInit(ProtocolSettings protSettings, long fileSizeBytes, string filename)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                var initFrame = new CommonInitializationFrame(protSettings, CommonInitializationFrame.ControlCodeType.WriteData);
                // The init command uses frame id 0x00, below the data frames' first id of 1.
                var frameHeader = new CommonDataFrameHeader(protSettings, 0x00);
                var dataFrame = new DataFrameUpgradeCmdInit(protSettings, fileSizeBytes, filename);

                initFrame.EncodeData(ms);
                frameHeader.EncodeData(ms);
                dataFrame.EncodeData(ms);

                // The data field starts right after the 10-byte initialization frame, at index 10,
                // and ends at the payload's last byte, so the header counts as data.
                long dataFirstPos = (initFrame.LastStreamPosition + 1);
                long dataLastPos = dataFrame.LastStreamPosition;
                FinishStream(protSettings, ms, initFrame, dataFirstPos, dataLastPos);
                return ms.ToArray();
            }
        }

        public byte[] GetCmdUpgradeWriteData(ProtocolSettings protSettings, byte frameId, byte[] upgradeData)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                var initFrame = new CommonInitializationFrame(protSettings, CommonInitializationFrame.ControlCodeType.WriteData);
                var frameHeader = new CommonDataFrameHeader(protSettings, frameId);
                var dataFrame = new DataFrameUpgradeCmdWriteData(protSettings, upgradeData);

                initFrame.EncodeData(ms);
                frameHeader.EncodeData(ms);
                dataFrame.EncodeData(ms);

                // For a full 1024-byte chunk, the header occupies indexes 10 to 21 and the payload
                // 22 to 1045. The length is therefore 1036, and the finished frame is 1048 bytes.
                long dataFirstPos = initFrame.LastStreamPosition + 1;
                long dataLastPos = dataFrame.LastStreamPosition;
                FinishStream(protSettings, ms, initFrame, dataFirstPos, dataLastPos);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// The end frame always carries frame id 0xFF, which data frames never reach because the
        /// updater stops at 254 frames.
        /// </summary>
        public byte[] GetCmdUpgradeEnd(ProtocolSettings protSettings, long cumulativeFileSum)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                var initFrame = new CommonInitializationFrame(protSettings, CommonInitializationFrame.ControlCodeType.WriteData);
                var frameHeader = new CommonDataFrameHeader(protSettings, 0xFF);
                var dataFrame = new DataFrameUpgradeCmdEnd(protSettings, cumulativeFileSum);

                initFrame.EncodeData(ms);
                frameHeader.EncodeData(ms);
                dataFrame.EncodeData(ms);

                long dataFirstPos = (initFrame.LastStreamPosition + 1);
                long dataLastPos = dataFrame.LastStreamPosition;
                FinishStream(protSettings, ms, initFrame, dataFirstPos, dataLastPos);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// The order matters. The length bytes lie before dataFirstPos, so they are not padded. The
        /// checksum is taken after padding, so it covers the bytes as sent, from the first start
        /// byte to the last data byte.
        /// </summary>
        private static void FinishStream(ProtocolSettings protSettings, MemoryStream stream, CommonInitializationFrame initFrame, long dataFirstPos, long dataLastPos)
        {
            long dataLength = (dataLastPos - dataFirstPos) + 1;
            DataProtHelper.UpdateLengthFieldsInStream(stream, dataLength, initFrame.PositionOfLengthLowByte, initFrame.PositionOfLengthHighByte);
            DataProtHelper.ApplyDataFieldPadding(stream, dataFirstPos, dataLastPos);

            //Comletion frame
            byte checksum = DataProtHelper.CalculateChecksum(stream);
            var completionFrame = new CommonCompletionFrame(protSettings, checksum);
            completionFrame.EncodeData(stream);
        }
    }
}
