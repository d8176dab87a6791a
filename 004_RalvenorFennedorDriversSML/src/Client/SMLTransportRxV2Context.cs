#region Using Directives

using Ralvenor.Fennedor.Drivers.SML.Msg;
using System.Collections.Generic;

#endregion

namespace Ralvenor.Fennedor.Drivers.SML.Client
{
    /// <summary>
    /// Transport layer context for V2 receive. Use named delegates to get and put bytes from and to the physical layer
    /// </summary>
    public class SMLTransportRxV2Context
    {
        #region properties

        /// <summary>
        /// delegate for receive data
        /// </summary>
        public delegate byte[] GetByteDelegate();
        /// <summary>
        /// delegate for send data
        /// </summary>
        public delegate void PutByteDelegate(byte[] bytes);

        /// <summary>
        /// Send path, e.g. for confirmations; cleared with GetByteHandler by Reset(true).
        /// </summary>
        public PutByteDelegate PutByteHandler { get; set; }
        public GetByteDelegate GetByteHandler { get; set; }

        /// <summary>
        /// the writing process was confirmed and therefore read operation is granted at time point for a maximum time
        /// </summary>
        public bool ConfirmationCompleted { get; set; }

        /// <summary>
        /// true if the last block was received and we are in data confirm state
        /// </summary>
        public bool IsLastBlock { get; set; }

        /// <summary>
        /// received the last block
        /// </summary>
        public bool LastBlockReceived { get; set; }

        /// <summary>
        /// number of increments when the escape sequence in bytes [1B 1B 1B 1B][1B 1B 1B 1B]
        /// </summary>
        public int EscByteCounter { get; set; }

        /// <summary>
        /// number of sequenced escape sequence bytes within the data here 1B found to remove doubled escaping to get the pure data
        /// </summary>
        public int EscEscByteCounter { get; set; }

        /// <summary>
        /// number of an escape sequence 11 11 11 11 = 4x in the V2 start sequence
        /// </summary>
        public int EscV2ByteCounter { get; set; }

        /// <summary>
        /// number of a timeout escape sequence 1A 00 10 = 3x in the V2 message block
        /// </summary>
        public int EscTimeoutByteCounter { get; set; }

        /// <summary>
        /// number of a blocksize escape sequence 1A 20 10 = 3x in the V2 message block
        /// </summary>
        public int EscBlockSizeByteCounter { get; set; }

        /// <summary>
        /// number of single escape sequence bytes in the end sequence 1A
        /// </summary>
        public int EscEndByteCounter { get; set; }

        /// <summary>
        /// counts the user data bytes found in the v2 message block
        /// </summary>
        public int UserByteCounter { get; set; }

        /// <summary>
        /// proposed timeout bytes of the v2 message block
        /// </summary>
        public byte[] ProposedTimeout;

        /// <summary>
        /// proposed block size bytes of the v2 message block
        /// </summary>
        public byte[] ProposedBlockSize;

        /// <summary>
        /// number of user data fill bytes at the end
        /// </summary>
        public int ProtocollFillBytes { get; set; }

        /// <summary>
        /// Renewed by every reset method, so each block gets its own checksum.
        /// </summary>
        public CRC16 CRC { get; set; }
        public byte[] CheckSum { get; set; }

        /// <summary>
        /// registered received byte stream from GetByteDelegate
        /// </summary>
        public List<byte> MessageBuffer;

        /// <summary>
        /// begin of a new block of the multiple multi message byte stream
        /// this point may not be the same as messageBufferCountAtReceiveV2
        /// </summary>
        int messageBufferByteCountAtBlockStart;

        public int FileNumber { get; set; }

        public int CurrentBlockNumber { get; set; }

        public int LastBlockNumber { get; set; }

        public int TimeoutMS { get; set; }
        public int BlockSize { get; set; }

        /// <summary>
        /// return last error message
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// flag of error state
        /// </summary>
        public bool IsError { get; private set; }

        #endregion properties

        #region constructor

        /// <summary>
        /// constructor
        /// </summary>
        public SMLTransportRxV2Context()
        {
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
        public void Reset(bool removePutGetByteHandler)
        {
            if (removePutGetByteHandler)
            {
                GetByteHandler = null;
                PutByteHandler = null;
            }
            ConfirmationCompleted = false;
            IsLastBlock = false;
            LastBlockReceived = false;
            EscByteCounter = 0;
            EscEscByteCounter = 0;
            EscV2ByteCounter = 0;
            EscTimeoutByteCounter = 0;
            EscBlockSizeByteCounter = 0;
            EscEndByteCounter = 0;
            UserByteCounter = 0;
            ProposedTimeout = new byte[2];
            ProposedBlockSize = new byte[2];
            ProtocollFillBytes = 0;
            CheckSum = new byte[2];
            CRC = new CRC16();
            FileNumber = 0;
            CurrentBlockNumber = 0;
            LastBlockNumber = 0;
            // Defaults until a block proposes other values; e.g. 5000 ms and 32 bytes.
            TimeoutMS = 5000;
            BlockSize = 32;
            // A new list, so lists taken from the context earlier stay untouched.
            MessageBuffer = new List<byte>();
            messageBufferByteCountAtBlockStart = 0;
        }

        /// <summary>
        /// resets the message buffer to begin from the first block 
        /// <see cref="messageBufferByteCountAtBlockStart"/>
        /// </summary>
        public void ResetMessageBufferToBlockStartValue()
        {
            // 0 means no block has finished, so the whole buffer is thrown away.
            if(messageBufferByteCountAtBlockStart == 0)
            {
                MessageBuffer = new List<byte>();
            }
            else
            {
                // Removes only bytes after the block start, e.g. 100 buffered with start 64
                // removes 36 and keeps earlier blocks.
                if (MessageBuffer.Count > messageBufferByteCountAtBlockStart)
                {
                    MessageBuffer.RemoveRange(messageBufferByteCountAtBlockStart, MessageBuffer.Count - messageBufferByteCountAtBlockStart);
                }
            }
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
        public void ErrorReset(string message, bool removePutGetByteHandler)
        {
            IsError = true;
            ErrorMessage = message;
            Reset(removePutGetByteHandler);
        }

        /// <summary>
        /// resets the V2 context for a new communication interval of request and response
        /// </summary>
        public void ResetForConfirmed()
        {
            // Same as ResetForNextBlock, but the buffer and block start also go back to empty.
            EscByteCounter = 0;
            EscEscByteCounter = 0;
            EscV2ByteCounter = 0;
            EscTimeoutByteCounter = 0;
            EscBlockSizeByteCounter = 0;
            EscEndByteCounter = 0;
            UserByteCounter = 0;
            ProtocollFillBytes = 0;
            CheckSum = new byte[2];
            CRC = new CRC16();
            MessageBuffer = new List<byte>();
            // Must stay 0 together with the new buffer, or the rollback would keep bytes that are
            // gone.
            messageBufferByteCountAtBlockStart = 0;
        }

        /// <summary>
        /// resets the <see cref="SMLTransportRxV2Context"/> context for begin of a new v2 message block
        /// </summary>
        public void ResetForNextBlock()
        {
            EscByteCounter = 0;
            EscEscByteCounter = 0;
            EscV2ByteCounter = 0;
            EscTimeoutByteCounter = 0;
            EscBlockSizeByteCounter = 0;
            EscEndByteCounter = 0;
            UserByteCounter = 0;
            ProtocollFillBytes = 0;
            CheckSum = new byte[2];
            CRC = new CRC16();
            // Sets the rollback point to the current length; must run only after the last block is
            // complete.
            messageBufferByteCountAtBlockStart = MessageBuffer.Count;           // transaction protection of the MessageBuffer
        }

        /// <summary>
        /// Inc escape byte counter if an escape byte was received or resets the counter if byte was wrong
        /// </summary>
        /// <param name="b">the byte</param>
        public void IncOrResetEscCounter(byte b)
        {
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
                EscByteCounter = 0;
            }
        }

        /// <summary>
        /// sets EscByte counter to a negative value. The value could be used in the next received data byte processing.
        /// Because it was used as k-1 escape byte already, we need to reset it for the start byte or later for the next message block within the stream
        /// </summary>
        public void PreResetEscCounter()
        {
            // See IncOrResetEscCounter: -1 skips counting for one byte.
            EscByteCounter = -1;
        }

        #endregion public methods

    }
}
