/*
 * Holds the state for a transmit that sends and reads back bytes through one callback, plus a file
 * number and a completion flag; the constructor applies defaults through Reset.
 */
namespace Ralvenor.Fennedor.Drivers.SML.Client
{
    using System;

    public class SMLTransportTxV2Context
    {
        public delegate Byte[] PutGetByteDelegate(Byte[] bytes, Int32 bytesToReceive, Int32 Timeout, Boolean discardLeadingNullBytes);

        public SMLTransportTxV2Context.PutGetByteDelegate PutGetByteHandler { get; set; }

        public Byte[] MessageBytes { get; set; }

        public Int32 FileNumber { get; set; }

        public Int32 TimeoutMS { get; set; }

        public Int32 BlockSize { get; set; }

        public Int32 InterBlockTime { get; set; }

        public Boolean FileTransferSuccessfullyCompleted { get; set; }

        public SMLTransportTxV2Context()
        {
            this.Reset();
        }

        public void Reset()
        {
            this.Reset(false);
        }

        /// <summary>
        /// True also drops the callback; every other field returns to its default on each call,
        /// including FileTransferSuccessfullyCompleted, so a success flag from an earlier transfer
        /// does not carry over.
        /// </summary>
        public void Reset(Boolean removePutGetByteHandler)
        {
            if (removePutGetByteHandler == true) {
                this.PutGetByteHandler = null;
            }
            this.MessageBytes = new Byte[0];
            this.TimeoutMS = 5000;
            this.BlockSize = 32;
            this.InterBlockTime = 20;
            this.FileNumber = 0;
            this.FileTransferSuccessfullyCompleted = false;
        }
    }
}
