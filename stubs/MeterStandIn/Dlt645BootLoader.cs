// Stand-in for the E320 meter's DLT645 boot loader (a device this machine lacks): it takes the
// firmware upgrade frames DriverDLT645 sends, checks and unpads them, answers each valid INIT,
// DATA and END frame with the boot loader's success frame and writes the received file to a path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace MeterStandIn
{
    public class Dlt645BootLoader
    {
        #region private vars

        private const byte CONST_START_BYTE = 0x68;
        private const byte CONST_END_BYTE = 0x16;
        private const byte CONST_CONTROL_WRITE_DATA = 0x14;
        private const byte CONST_CONTROL_SUCCESS = 0x94;
        private const byte CONST_PADDING = 0x33;
        private const int CONST_HEADER_LENGTH = 11;
        private const int CONST_DATA_HEADER_LENGTH = 12;
        private const byte CONST_FRAME_ID_INIT = 0x00;
        private const byte CONST_FRAME_ID_END = 0xFF;

        private readonly string _OutputPath;
        private readonly List<byte> _Buffer = new List<byte>();
        private MemoryStream _File;
        private long _FileSize;

        #endregion

        public Dlt645BootLoader(string outputPath)
        {
            _OutputPath = outputPath;
        }

        #region Public methods

        /// <summary>
        /// Answers the frames that arrive on the line until it closes or the token is cancelled.
        /// </summary>
        public void Serve(Line line, CancellationToken token)
        {
            while (line.IsOpen && !token.IsCancellationRequested)
            {
                byte[] reply = Receive(line.Read());
                if (reply.Length > 0)
                    line.Write(reply);
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Takes the bytes read from the line and returns the reply to every frame they complete.
        /// </summary>
        private byte[] Receive(byte[] data)
        {
            _Buffer.AddRange(data);
            var reply = new List<byte>();
            while (true)
            {
                int start = _Buffer.IndexOf(CONST_START_BYTE);
                if (start < 0)
                {
                    _Buffer.Clear();
                    break;
                }
                _Buffer.RemoveRange(0, start);
                if (_Buffer.Count < CONST_HEADER_LENGTH)
                    break;
                int frameLength = CONST_HEADER_LENGTH + _Buffer[9] + _Buffer[10] * 256 + 2;
                if (_Buffer[7] != CONST_START_BYTE || _Buffer[8] != CONST_CONTROL_WRITE_DATA)
                {
                    _Buffer.RemoveAt(0);
                    continue;
                }
                if (_Buffer.Count < frameLength)
                    break;
                byte[] frame = _Buffer.Take(frameLength).ToArray();
                _Buffer.RemoveRange(0, frameLength);
                if (ProcessFrame(frame))
                    reply.AddRange(SuccessFrame(frame));
            }
            return reply.ToArray();
        }

        private bool ProcessFrame(byte[] frame)
        {
            int dataLength = frame.Length - CONST_HEADER_LENGTH - 2;
            byte checksum = (byte)frame.Take(frame.Length - 2).Sum(x => x);
            if (frame[frame.Length - 2] != checksum || frame[frame.Length - 1] != CONST_END_BYTE || dataLength < CONST_DATA_HEADER_LENGTH)
                return false;

            byte[] dataField = frame.Skip(CONST_HEADER_LENGTH).Take(dataLength).Select(x => (byte)(x - CONST_PADDING)).ToArray();
            byte[] payload = dataField.Skip(CONST_DATA_HEADER_LENGTH).ToArray();
            switch (dataField[0])
            {
                case CONST_FRAME_ID_INIT:
                    _FileSize = BitConverter.ToUInt32(payload, 4);
                    _File = new MemoryStream();
                    return true;
                case CONST_FRAME_ID_END:
                    if (_File == null || _File.Length != _FileSize || BitConverter.ToUInt32(payload, 0) != (uint)_File.ToArray().Sum(x => (long)x))
                        return false;
                    File.WriteAllBytes(_OutputPath, _File.ToArray());
                    _File = null;
                    return true;
                default:
                    if (_File == null)
                        return false;
                    _File.Write(payload, 0, payload.Length);
                    return true;
            }
        }

        /// <summary>
        /// The success frame carries the address the request was sent to (FF AA AA AA AA AA on RS485).
        /// </summary>
        private static byte[] SuccessFrame(byte[] request)
        {
            var frame = request.Take(8).ToList();
            frame.AddRange(new byte[] { CONST_CONTROL_SUCCESS, 0x00, 0x00 });
            frame.Add((byte)frame.Sum(x => x));
            frame.Add(CONST_END_BYTE);
            return frame.ToArray();
        }

        #endregion
    }
}
