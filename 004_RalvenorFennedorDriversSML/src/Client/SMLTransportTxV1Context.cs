/*
 * Holds the state for one transmit: the bytes to send, a callback that outputs bytes, and timeout,
 * block size and inter-block spacing values, with the defaults applied by the constructor through
 * Reset.
 */
namespace Ralvenor.Fennedor.Drivers.SML.Client
{
    using System;

    public class SMLTransportTxV1Context
    {
        public delegate void PutByteDelegate(byte[] bytes);
        public SMLTransportTxV1Context.PutByteDelegate PutByteHandler { get; set; }
        public Byte[] MessageBytes { get; set; }
        public Int32 TimeoutMS { get; set; }

        public Int32 BlockSize { get; set; }

        public Int32 InterBlockTime { get; set; }

        public SMLTransportTxV1Context()
        {
            this.Reset();
        }

        
        public void Reset()
        {
            this.Reset(false);
        }

        /// <summary>
        /// Passing false keeps the callback, so the context can be reused for the next message with
        /// only the data and the 5000, 32 and 20 values set back.
        /// </summary>
        public void Reset(Boolean removePutByteHandler)
        {
            if (removePutByteHandler == true) {
                this.PutByteHandler = null;
            }
            // An empty array rather than null, so MessageBytes has length zero after any reset.
            this.MessageBytes = new Byte[0];
            this.TimeoutMS = 5000;
            this.BlockSize = 32;
            this.InterBlockTime = 20;
        }
    }
}
