#region Using Directives

using System;

#endregion

namespace Ralvenor.Fennedor.Drivers.SML.Client
{
    /// <summary>
    /// SML transport layer: plain receiving and the V2 send entry point
    /// </summary>
    public partial class SMLTransport
    {
        #region public methods

        /// <summary>
        /// Receives one V1 frame from the port within its ReceiveTimeout and returns the SML file
        /// it carries, without escapes and fill bytes. The port is closed afterwards, success or
        /// failure, as ReceiveV1Hdlc does; a timeout or a wrong frame throws.
        /// </summary>
        public byte[] Receive()
        {
            try
            {
                _V1Receiver = new SMLTransportRxV1(this.CommIO);
                return _V1Receiver.ReceiveV1(new SMLTransportRxV1Context.GetByteDelegate(_CommIO.ReceiveExisting));
            }
            finally
            {
                _CommIO.CloseCommunication();
            }
        }

        #endregion public methods

        #region private methods

        /// <summary>
        /// Sends bytes as one V2 file with the given file number, using the default timeout and
        /// block size; throws when the receiver did not confirm the whole file.
        /// </summary>
        private void TransmitV2(byte[] bytes, int fileNumber)
        {
            var context = new SMLTransportTxV2Context()
            {
                MessageBytes = bytes,
                FileNumber = fileNumber,
                TimeoutMS = this.ProtocolTimeoutDefault,
                BlockSize = this.ProtocolBlockSizeDefault,
                PutGetByteHandler = new SMLTransportTxV2Context.PutGetByteDelegate(_CommIO.SendReceiveExact),
            };

            TransmitV2(context);

            if (!context.FileTransferSuccessfullyCompleted)
            {
                throw new ApplicationException(String.Format("Transport V2 transfer of file {0} was not completed", fileNumber));
            }
        }

        #endregion private methods
    }
}
