#region Using Directives

using Ralvenor.Fennedor.Drivers.CommonPhyIO.Interfaces;
using Ralvenor.Fennedor.Drivers.SML.Properties;
using Ralvenor.Fennedor.Drivers.Trace;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

#endregion

namespace Ralvenor.Fennedor.Drivers.SML.Client
{
    /// <summary>
    /// implements the receive part of the SMLTransport layer V1
    /// </summary>
    public class SMLTransportRxV1
    {
        /// <summary>
        /// Physical link supplying the receive timeout and the tracer; the bytes themselves come
        /// from the delegate passed to ReceiveV1.
        /// </summary>
        private IPhysicalIO _CommIO;
        /// <summary>
        /// Deadline in Stopwatch milliseconds; the receive loop runs only while this lies in the
        /// future, so moving it to now stops the loop.
        /// </summary>
        private long _ReceiveV1TicksEnd;

        #region constructor

        /// <summary>
        /// constructor
        /// </summary>
        public SMLTransportRxV1( IPhysicalIO commIO )
        {
            // Stored as given; ReceiveV1 reads ReceiveTimeout and Tracer from it.
            _CommIO = commIO;
        }

        #endregion constructor

        #region properties

        /// <summary>
        /// Receive timeout of the physical link in ms.
        /// </summary>
        public uint RxTimeout
        {
            get { return (uint)_CommIO.ReceiveTimeout; }
        }

        /// <summary>
        /// Time in ms that Read waits for the first bytes to arrive.
        /// </summary>
        public uint ReadTimeout { get; set; }

        #endregion properties

        #region public methods

        /// <summary>
        /// aborts the loop in function ReceiveV1()
        /// </summary>
        public void AbortReceiveV1()
        {
            // stop reading loop in ReceiveV1
            _ReceiveV1TicksEnd = GetTicksMs();
        }

        /// <summary>
        /// receives bytes from the <see cref="IPhysicalIO"/> and transforms them into <see cref="SMLTransportRxV1Context.MessageBuffer"/> bytes 
        /// </summary>
        /// <param name="getByteDelegate"> use this GetByte delegate to get one byte or multiple bytes from the received data stream interface</param>
        /// <returns></returns>
        public byte[] ReceiveV1(SMLTransportRxV1Context.GetByteDelegate getByteDelegate)
        {
            // Chunk returned by the delegate on each pass; it may be empty, and an empty chunk
            // only costs one more pass.
            Byte[] bytes;
            // Raw bytes exactly as received, kept only for the hex trace, unlike MessageBuffer
            // which loses escapes and fill bytes.
            List<Byte> byteSteam = new List<Byte>();
            // A fresh context per call, so no decoder state carries over from an earlier message.
            var context = new SMLTransportRxV1Context()
            {
                TimeoutMS = _CommIO.ReceiveTimeout,
                GetByteHandler = getByteDelegate,
            };

            // read all incoming data.
            _ReceiveV1TicksEnd = GetTicksMs() + context.TimeoutMS;
            // Stops on a decode error, a complete frame or the deadline; AbortReceiveV1 from
            // another thread ends it through the deadline.
            while (!context.IsError && !context.EndReadMessageLoop && _ReceiveV1TicksEnd > GetTicksMs())
            {
                // Paces the polling so the delegate is not called in a busy loop; it adds up to 50
                // ms to every receive.
                Thread.Sleep(50);
                bytes = context.GetByteHandler();
                byteSteam.AddRange(bytes);
                this.ProcessIncomingDataV1(bytes, context);
            };
            // An abort lands here too and is reported as a timeout, since the deadline has passed
            // without a complete frame.
            if (!context.EndReadMessageLoop && _ReceiveV1TicksEnd <= GetTicksMs())
            {
                throw new ApplicationException(Resources.SMLTransport_ReceiveV1_Timeout);
            }
            // Checked after the timeout test; a wrong checksum sets both the error and the end
            // flag, so it is raised here.
            if (context.IsError)
            {
                throw new ApplicationException(context.ErrorMessage);
            }

            // trace the message buffer before adjustments
            _CommIO.Tracer.Trace(_CommIO.Tracer.CreateHexMessage(SMLTransport.SourceName, byteSteam.ToArray(), IOTraceData.Directions.In));

            // here we have the whole received message buffer
            return context.MessageBuffer.ToArray();
        }


        /// <summary>
        /// process the incoming data byte by byte
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="context"></param>
        public void ProcessIncomingDataV1(byte[] buffer, SMLTransportRxV1Context context)
        {
            // loop all incoming bytes and process them
            foreach (var currentByte in buffer)
            {

                // step 1. find [1b 1b 1b 1b] 01 01 01 01   Start Stream v1
                if (!context.StartStreamV1SequenceFound && !context.EndStreamSequenceFound)
                {
                    // we are within step 1 ...
                    if (context.EscByteCounter == 0)
                    {
                        // reset CRC on 1st escape byte
                        context.CRC.Reset();
                    }
                    // The CRC covers the start marks too; it restarts on the first 1B, so only the
                    // last run of start bytes is counted.
                    context.CRC.ComputeByte(currentByte);

                    // after 4 bytes check for the start sequence of Version 1
                    if (context.EscByteCounter == 4)
                    {
                        // after 4 escape bytes check for the V1-Start-Sequence
                        if (currentByte == SMLTransport.ESC_V1)
                        {
                            // a V1-01 escape byte
                            context.EscV1ByteCounter++;
                            // Counts 01 bytes only while four 1B have just been seen; any other
                            // byte clears the count, so the four must follow directly.
                            if (context.EscV1ByteCounter == 4)
                            {
                                // the Stream V1 start sequence is complete
                                context.StartStreamV1SequenceFound = true;                    // lets find the end sequence
                                context.EscV1ByteCounter = 0;
                                // -1 makes the closing IncOrResetEscCounter leave the counter at
                                // 0, so the next byte begins a new mark search.
                                context.PreResetEscCounter();                     // we will process the next byte right away
                            }
                        }
                        else
                        {
                            // wrong sequence, so inc/reset at the end of the loop
                            context.PreResetEscCounter();     // we will process the next byte right away
                            // A non-01 byte after four 1B drops the start search back to the
                            // beginning.
                            context.EscV1ByteCounter = 0;               // start from the beginning
                        }
                    }
                 }

                // step 2 find the end sequence no escape sequence chars in between   [1b 1b 1b 1b] 1A NbFillBytes crc1 crc0
                // start stream found goto step 2: find the end stream escape sequence [1b 1b 1b 1b] 1a, no '&' within
                else if (context.StartStreamV1SequenceFound && !context.EndStreamSequenceFound)
                {
                    // Payload and escape bytes go into the CRC and the buffer as they arrive;
                    // escapes are removed from the buffer later.
                    context.CRC.ComputeByte(currentByte);
                    context.MessageBuffer.Add(currentByte);
                    // Four 1B have just passed, so this byte decides between a doubled escape, the
                    // end mark and an error.
                    if (context.EscByteCounter == 4)
                    {
                        // an escaped escape sequence 1B 1B 1B 1B within the data
                        if (currentByte == SMLTransport.ESC)
                        {
                            // A second run of four 1B means the data held a literal 1B 1B 1B 1B;
                            // only one copy stays.
                            context.EscEscByteCounter++;
                            if (context.EscEscByteCounter == 4)
                            {
                                // Removes the second run, e.g. 8 buffered 1B become 4.
                                context.MessageBuffer.RemoveRange(context.MessageBuffer.Count - 4, 4);  // 1B 1B 1B 1B need to be removed
                                // Counter to -1 so the literal 1B bytes do not start a new escape
                                // run.
                                context.PreResetEscCounter();
                                context.EscEscByteCounter = 0;
                            }
                        }
                        else if (currentByte == SMLTransport.ESC_END)
                        {
                            // end stream sequence start 1A
                            context.MessageBuffer.RemoveRange(context.MessageBuffer.Count - (4 + 1), (4 + 1));  // 1B 1B 1B 1B 1A need to be removed
                            // Counts the 1A as end byte 1; later bytes are numbered 2 to 4.
                            context.EscEndByteCounter++;
                            context.EndStreamSequenceFound = true;          // lets find the end sequence
                        }
                        else
                        {
                            // Four 1B followed by anything else is invalid; the whole context is
                            // cleared and the error ends the loop.
                            context.ErrorReset(Resources.SMLTransport_ProcessIncomingDataV1_ESC_Unexpected);
                        }
                    }
                }
                else if (context.StartStreamV1SequenceFound && context.EndStreamSequenceFound)
                {
                    // After the end mark come, in order: fill-byte count, checksum high byte,
                    // checksum low byte.
                    context.EscEndByteCounter++;
                    if (context.EscEndByteCounter == 2)
                    {
                        // The fill-byte count is still part of the CRC; the two checksum bytes are
                        // not.
                        context.ProtocollFillBytes = currentByte;
                        context.CRC.ComputeByte(currentByte);
                    }
                    else if (context.EscEndByteCounter == 3)
                    {
                        // checksum first byte
                        context.CheckSum[1] = currentByte;
                    }
                    else if (context.EscEndByteCounter == 4)
                    {
                        // we are done, so we can end the loop
                        context.EndReadMessageLoop = true;
                        // checksum is ready at that moment
                        context.CheckSum[0] = currentByte;

                        // now we have EndSequence found and the crc available, lets check if the message frame was wrong
                        var sentCRC = BitConverter.ToUInt16(context.CheckSum, 0);
                        // ComputeEnd is used only after the last covered byte, the fill count.
                        var computedCRC = context.CRC.ComputeEnd();
                        // CheckSum holds low then high byte, so BitConverter on a little-endian
                        // host gives the sent value, e.g. bytes 34 12 give 0x1234.
                        if (sentCRC != computedCRC)
                        {
                            // crc wrong! this is an error, so we stop here with an error flag
                            context.ErrorReset(Resources.SMLTransport_ProcessIncomingDataV1_CRC_Wrong);
                        }
                        // Fill bytes sit at the buffer end, before the end mark already removed;
                        // e.g. 3 fill bytes cut the last 3 buffered bytes.
                        if (context.ProtocollFillBytes > 0)
                        {
                            // Runs even after a CRC error, but then the buffer has already been
                            // cleared and the count reset to 0.
                            context.MessageBuffer.RemoveRange(
                                context.MessageBuffer.Count - context.ProtocollFillBytes, 
                                context.ProtocollFillBytes);  // remove fill bytes
                        }



                    }
                }
                else
                {
                    // Only reachable if the end flag is set without the start flag.
                    throw new ApplicationException("Invalid transport layer state");
                }

                // Runs for every byte in every state, after the state logic, so the counter then
                // tells whether this byte completed a 1B run.
                context.IncOrResetEscCounter(currentByte);
            }
        }

        /// <summary>
        /// Discards whatever the physical link has buffered so far.
        /// </summary>
        public void ClearBuffer()
        {
            _CommIO.Flush();
        }

        /// <summary>
        /// Receives one V1 frame from the link's ReceiveExisting. A receive timeout (nothing or
        /// only part of a frame within ReceiveTimeout) is thrown as ArgumentException, which a
        /// caller that keeps listening takes as "no frame yet"; other errors throw as in
        /// ReceiveV1(getByteDelegate).
        /// </summary>
        public byte[] ReceiveV1()
        {
            try
            {
                return ReceiveV1(new SMLTransportRxV1Context.GetByteDelegate(_CommIO.ReceiveExisting));
            }
            catch (ApplicationException ex) when (ex.Message == Resources.SMLTransport_ReceiveV1_Timeout)
            {
                throw new ArgumentException(ex.Message);
            }
        }

        /// <summary>
        /// Reads up to count received bytes into buffer at offset, waiting up to ReadTimeout ms
        /// for the first ones; returns the number of bytes read (0 on timeout). Bytes beyond count
        /// are dropped.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            long readTicksEnd = GetTicksMs() + ReadTimeout;
            byte[] bytes = _CommIO.ReceiveExisting();
            while (bytes.Length == 0 && readTicksEnd > GetTicksMs())
            {
                Thread.Sleep(50);
                bytes = _CommIO.ReceiveExisting();
            }
            int length = Math.Min(count, bytes.Length);
            Array.Copy(bytes, 0, buffer, offset, length);
            return length;
        }

        #endregion public methods


        #region private methods

        /// <summary>
        /// Monotonic millisecond clock; e.g. a 10 MHz frequency gives 10000 ticks per millisecond.
        /// </summary>
        private long GetTicksMs()
        {
            double ticksPerMS = Stopwatch.Frequency / 1000.0;
            return Convert.ToInt64(Stopwatch.GetTimestamp() / ticksPerMS);
        }

        #endregion private methods

    }
}
