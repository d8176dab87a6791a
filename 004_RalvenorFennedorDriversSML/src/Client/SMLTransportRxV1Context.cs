#region Using Directives

using Ralvenor.Fennedor.Drivers.SML.Msg;
using System;
using System.Collections.Generic;

#endregion

namespace Ralvenor.Fennedor.Drivers.SML.Client
{
    /// <summary>
    /// the transport layer receive context
    /// </summary>
    public class SMLTransportRxV1Context
    {

        #region attributes

        /// <summary>
        /// Set from the link's ReceiveTimeout by ReceiveV1; Reset leaves it unchanged.
        /// </summary>
        public int TimeoutMS;

        #endregion attributes

        #region properties

        /// <summary>
        /// delegate for receive data
        /// </summary>
        public delegate byte[] GetByteDelegate();

        /// <summary>
        /// Cleared only by Reset(true) or ErrorReset with true.
        /// </summary>
        public GetByteDelegate GetByteHandler { get; set; }

        /// <summary>
        /// registered received byte stream from GetByteDelegate
        /// </summary>
        public List<byte> MessageBuffer { get; set; }

        /// <summary>
        /// received byte counter
        /// </summary>
        public int ProgressByteCounter { get; set; }

        /// <summary>
        /// number of increments when the escape sequence in bytes [1B 1B 1B 1B][1B 1B 1B 1B]
        /// </summary>
        public int EscByteCounter { get; set; }

        /// <summary>
        /// number of sequenced escape sequence bytes within the data here 1B found to remove doubled escaping to get the pure data
        /// </summary>
        public int EscEscByteCounter { get; set; }

        /// <summary>
        /// number of an escape sequence '1' '1' '1' '1' = 4x in the V1 start sequence
        /// </summary>
        public int EscV1ByteCounter { get; set; }

        /// <summary>
        /// number of escape sequence '1B' '1B' '1B' '1B' '1A' in the end sequence
        /// </summary>
        public int EscEndByteCounter { get; set; }

        /// <summary>
        /// end of the blockframe
        /// </summary>
        public bool EndReadMessageLoop { get; set; }

        /// <summary>
        /// we found start stream v1
        /// </summary>
        public bool StartStreamV1SequenceFound { get; set; }

        /// <summary>
        /// start stream v1 found, now the end sequence is missing
        /// </summary>
        public bool EndStreamSequenceFound { get; set; }

        /// <summary>
        /// number of actual fill bytes of the transport message block
        /// </summary>
        public int ProtocollFillBytes { get; set; }

        /// <summary>
        /// the CRC
        /// </summary>
        public CRC16 CRC { get; set; }

        /// <summary>
        /// the received CRC
        /// </summary>
        public Byte[] CheckSum { get; set; }

        /// <summary>
        /// Empty, never null, after construction or ClearError.
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Set only by ErrorReset; Reset leaves it as it is, so the error survives the cleared
        /// state.
        /// </summary>
        public bool IsError { get; private set; }

        #endregion properties

        #region constructor

        /// <summary>
        /// constructor
        /// </summary>
        public SMLTransportRxV1Context()
        {
            // Reset comes before ClearError so every buffer exists and the error flag starts
            // false.
            Reset();
            ClearError();
        }

        #endregion constructor

        #region public methods

        /// <summary>
        /// resets the context
        /// </summary>
        public void Reset()
        {
            Reset(false);
        }

        /// <summary>
        /// resets the context
        /// </summary>
        public void Reset(bool removeGetByteHandler)
        {
            // A new list rather than Clear, so a list already taken by the caller is left as it
            // was.
            MessageBuffer = new List<byte>();
            if (removeGetByteHandler)
            {
                GetByteHandler = null;
            }
            CheckSum = new byte[2];
            CRC = new CRC16();
            ProgressByteCounter = 0;
            EscByteCounter = 0;
            EscEscByteCounter = 0;
            EscV1ByteCounter = 0;
            EscEndByteCounter = 0;
            EndReadMessageLoop = false;
            StartStreamV1SequenceFound = false;
            EndStreamSequenceFound = false;
            ProtocollFillBytes = 0;
        }

        /// <summary>
        /// resets the error flag and message
        /// </summary>
        public void ClearError()
        {
            IsError = false;
            ErrorMessage = "";
        }

        /// <summary>
        /// sets the error flag and message. After this all buffering is cleared as well. 
        /// Clients to this method should return and pass the error flag after this call.
        /// </summary>
        public void ErrorReset(string message)
        {
            ErrorReset(message, false);
        }

        /// <summary>
        /// sets the error flag and message. After this all buffering is cleared as well. 
        /// Clients to this method should return and pass the error flag after this call.
        /// </summary>
        public void ErrorReset(string message, bool removeGetByteHandler)
        {
            IsError = true;
            ErrorMessage = message;
            Reset(removeGetByteHandler);
        }

        /// <summary>
        /// Inc escape byte counter if an escape byte was received or resets the counter if byte was wrong
        /// </summary>
        /// <param name="b">the byte</param>
        public void IncOrResetEscCounter(byte b)
        {
            // Counts from 0 to 4 and then holds at 4 until the state logic sets -1; a value of 4
            // means the last four bytes were 1B.
            if ((EscByteCounter >= 0) && (EscByteCounter < 4))
            {
                // escape sequence
                if (b == SMLTransport.ESC)
                {
                    EscByteCounter++;
                }
                else
                {
                    EscByteCounter = 0;
                }
            }
            else if (EscByteCounter < 0)
            {
                // -1 is used once: it makes the counter skip counting for the byte that triggered
                // the reset.
                EscByteCounter = 0;
            }
        }

        /// <summary>
        /// sets EscByte counter to a negative value. The value could be used in the next received data byte processing.
        /// Because it was used as k-1 escape byte already, we need to reset it for the start byte or later for the next message block within the stream
        /// </summary>
        public void PreResetEscCounter()
        {
            // Only IncOrResetEscCounter brings the counter back up to 0.
            EscByteCounter = -1;
        }


        #endregion public methods

    }
}
