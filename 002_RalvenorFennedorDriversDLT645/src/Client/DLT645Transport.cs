/*
 * Moves raw frames over an IPhysicalIO and traces them in hex. TransmitData opens the channel and
 * sends. ReceiveDlt645 polls until ResponseCommandHandler reports a complete frame or the deadline
 * passes, and it closes the channel on every exit, so callers pair each transmit with a receive. A
 * failed send closes the channel itself before rethrowing.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text;
using Ralvenor.Fennedor.Drivers.DLT645.Interfacces;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Interfaces;
using Ralvenor.Fennedor.Drivers.DLT645.Worker;
using Ralvenor.Fennedor.Drivers.Trace;

namespace Ralvenor.Fennedor.Drivers.DLT645.Client
{
    internal class DLT645Transport : IPhyTransport
    {
        private const string CONST_SOURCE_NAME = nameof(DLT645Transport);
        IPhysicalIO _CommIO;
        private Trace.Interfaces.IIOTracer _Tracer;

        public DLT645Transport(IPhysicalIO commIO)
        {
            _CommIO = commIO;
            // The tracer is taken from the IO object; when it is null, every trace call is
            // skipped.
            _Tracer = commIO.Tracer;
        }

        public void FlushBuffer()
        {
            _CommIO.Flush();
        }

        public int TransmitData(byte[] bytes)
        {
            try
            {
                _CommIO.OpenCommunication();
                _Tracer?.Trace(_Tracer.CreateMessage(CONST_SOURCE_NAME, BitConverter.ToString(bytes), IOTraceData.Directions.Out));
                _CommIO.Send(bytes);
            }
            catch (Exception ex)
            {
                _Tracer?.Trace(_Tracer.CreateMessage(CONST_SOURCE_NAME, "Exception while transmitting: " + ex.Message, IOTraceData.Directions.None));
                _CommIO.CloseCommunication();
                throw;
            }
            return bytes.Length;
        }

        public byte[] ReceiveDlt645(int? receiveTimeoutMs)
        {
            try
            {
                // A null argument falls back to the IO's own ReceiveTimeout.
                int receiveTimeout = receiveTimeoutMs.HasValue ? (int)receiveTimeoutMs : _CommIO.ReceiveTimeout;
                long timeoutTimeStamp = this.GetTicksMs() + receiveTimeout;
                using (MemoryStream ms = new MemoryStream())
                {
                    // The deadline is checked before each poll, so a timeout of zero or less reads
                    // nothing and throws the timeout exception at once.
                    while (timeoutTimeStamp > this.GetTicksMs())
                    {
                        // Each poll appends whatever bytes have arrived and rechecks the whole
                        // buffer, so a frame split over several reads is reassembled.
                        byte[] tempData = _CommIO.ReceiveExisting();
                        ms.Write(tempData, 0, tempData.Length);
                        if (ResponseCommandHandler.IsCompletedDLt645Response(ms))
                        {
                            var responseData = ms.ToArray();
                            _Tracer?.Trace(_Tracer.CreateMessage(CONST_SOURCE_NAME, BitConverter.ToString(responseData), IOTraceData.Directions.In));
                            return responseData;
                        }
                        System.Threading.Thread.Sleep(20);
                    }

                    throw new ApplicationException(GetTimeoutMessage(ms.ToArray()));
                }
            }
            finally
            {
                _CommIO.CloseCommunication();
            }
        }

        /// <summary>
        /// Any partial data is appended in hex; for example, the bytes 0x01 and 0x02 add " Already
        /// read data = 01-02".
        /// </summary>
        private static string GetTimeoutMessage(byte[] data)
        {
            var receiveExceptionMessage = new StringBuilder("Data receiving failed, timeout occured!");
            if (data.Length > 0)
                receiveExceptionMessage.Append(" Already read data = " + BitConverter.ToString(data));
            return receiveExceptionMessage.ToString();
        }

        /// <summary>
        /// Converts the Stopwatch timestamp to milliseconds. With a frequency of 10,000,000 ticks
        /// per second the divisor is 10,000, so a timestamp of 50,000,000 gives 5000.
        /// </summary>
        private long GetTicksMs()
        {
            var converter = Stopwatch.Frequency / (double)1000;
            return Convert.ToInt64(Stopwatch.GetTimestamp() / converter);
        }
    }
}
