/*
 * Carries one request/response exchange through SMLClient. The caller sets the request file,
 * channel, version, framing and abort code, and the client fills PDUToSend, PDUReceived and
 * ResponseFile as each stage runs.
 */
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Interfaces;
using Ralvenor.Fennedor.Drivers.SML.Data.Models;

namespace Ralvenor.Fennedor.Drivers.SML.Client
{
    public class SMLClientContext
    {
        public byte SMLVersion { get; set; }
        public string Codepage { get; set; }

        public byte[] ClientId { get; set; }
        public byte[] ServerId { get; set; }
        public byte[] Username { get; set; }
        public byte[] Password { get; set; }
        
        /// <summary>
        /// Copied into every request message whose abortOnError is not set.
        /// </summary>
        public byte AbortOnErrorCode { get; set; }
        /// <summary>
        /// Do you want to use SML-HDLC transport layer?
        /// </summary>
        public bool IsHDLC { get; set; }

        public byte[] ReqFileId { get; set; }
        
        public byte[] GlobalSignature { get; set; }

        public SMLFile RequestFile { get; set; }
        public byte[] PDUToSend { get; set; }

        public byte[] PDUReceived { get; set; }
        public SMLFile ResponseFile { get; set; }

        public IPhysicalIO PhysicalIO { get; set; }

        /// <summary>
        /// Defaults to version 1 framing and an empty global signature.
        /// </summary>
        public SMLClientContext()
        {
            GlobalSignature = new byte[0];
            SMLVersion = 1;
        }
    }
}
