/*
 * Checks incoming bytes in two ways. It decides whether a buffer holds exactly one whole frame,
 * judged from the start byte and the two length bytes. It also checks whether a frame matches the
 * fixed success response, ignoring the address and recomputing the checksum.
 */
using System;
using System.IO;
using System.Linq;
using Ralvenor.Fennedor.Drivers.DLT645.Data.Helpers;

namespace Ralvenor.Fennedor.Drivers.DLT645.Worker
{
    internal class ResponseCommandHandler
    {
        public static readonly byte[] CONST_SUCCESS_RESPONSE = new byte[]
        {
            0x68,
            0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA,
            0x68,
            0x94,
            0x00,
            0x00,
            0x60,
            0x16
        };

        /// <summary>
        /// A frame with no data field has 13 bytes, and the length bytes sit at indexes 9 and 10,
        /// low byte first.
        /// </summary>
        private const int CONST_DLT645_MESSAGE_LENGTH_WITH_EMPTY_PAYLOAD = 13;
        private const int CONST_DLT645_POSITION_OF_LENL = 0x09;
        private const int CONST_DLT645_POSITION_OF_LENH = 0x0A;
        private const byte CONST_DLT645_START_BYTE = 0x68;

        public static bool IsCompletedDLt645Response(MemoryStream stream)
        {
            if (stream.Length < CONST_DLT645_MESSAGE_LENGTH_WITH_EMPTY_PAYLOAD)
                return false;

            var values = stream.ToArray();
            // A wrong first byte throws at once instead of waiting for more data, and
            // ReceiveDlt645 passes the exception on after closing the channel.
            if (values[0] != CONST_DLT645_START_BYTE)
            {
                throw new ApplicationException(
                    string.Format("Not a valid DLT645 response, no start byte {0:X2} detected! Received: {1}...",
                        CONST_DLT645_START_BYTE,
                        BitConverter.ToString(values.Take(CONST_DLT645_MESSAGE_LENGTH_WITH_EMPTY_PAYLOAD).ToArray())));
            }

            // For example, length bytes 0x04 and 0x00 give a data field of 4 bytes and a target of
            // 17 bytes, which the buffer must match exactly.
            int dataFieldLength = values[CONST_DLT645_POSITION_OF_LENL] + values[CONST_DLT645_POSITION_OF_LENH] * 256;
            int targetLength = CONST_DLT645_MESSAGE_LENGTH_WITH_EMPTY_PAYLOAD + dataFieldLength;
            return (values.Length == targetLength);
        }

        public static void CheckResponseIsSuccessEx(byte[] response)
        {
            var expectedResponse = CONST_SUCCESS_RESPONSE;
            // The expected bytes in hex, with the first address byte shown as "**" because address
            // bytes are not compared.
            string exceptionMsg = BitConverter.ToString(expectedResponse).Remove(3, 2).Insert(3, "**");

            if (response.Length != expectedResponse.Length)
                throw new ApplicationException("Response has wrong length! Expected: " + exceptionMsg);
            for (int i = 0; i < response.Length; ++i)
            {
                // Address bytes 1 to 6 are skipped. The checksum is computed from the received bytes.
                if (i >= 1 && i <= 6) //skip address fields...
                    continue;
                if (i == response.Length - 2)
                {
                    // The checksum byte, second to last, must equal the low byte of the sum of all
                    // bytes before it.
                    if (DataProtHelper.CalculateChecksum(new MemoryStream(response, 0, i)) != response[i])
                        throw new ApplicationException("Response received which is not a SUCCESS response! Expected: " + exceptionMsg);
                    continue;
                }
                if (expectedResponse[i] != response[i])
                    throw new ApplicationException("Response received which is not a SUCCESS response! Expected: " + exceptionMsg);
            }
        }

    }
}
