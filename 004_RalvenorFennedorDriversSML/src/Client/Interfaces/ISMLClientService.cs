/*
 * Declares a client service for SML exchanges in which every request and response step works on an
 * SMLClientContext, plus a separate push receiver fed by an SMLPushContext. Request steps return
 * nothing or a count, and response steps return raw bytes or an SMLFile.
 */
#region Using Directives

using Ralvenor.Fennedor.Drivers.SML.Data.Models;
using System.Threading.Tasks;

#endregion

namespace Ralvenor.Fennedor.Drivers.SML.Client.Interfaces
{
    /// <summary>
    /// packs SML messages into protocol structures and sent and received messages
    /// </summary>
    public interface ISMLClientService
    {
        void ProcessRequest( SMLClientContext context );
        /// <summary>
        /// Returns void, unlike the other Async members, so callers get no task to await.
        /// </summary>
        void ProcessRequestAsync( SMLClientContext context );
        void EncodeRequest( SMLClientContext context );

        int TransmitRequest( SMLClientContext context );
        Task<int> TransmitRequestAsync( SMLClientContext context );

        SMLFile ProcessResponse( SMLClientContext context );
        Task<SMLFile> ProcessResponseAsync( SMLClientContext context );
        byte[] ReceiveResponse( SMLClientContext context );
        Task<byte[]> ReceiveResponseAsync( SMLClientContext context );
        SMLFile DecodeResponse( SMLClientContext context );

        void StartReceivingPushMessages( SMLPushContext context );
        void StopReceivingPushMessages();
    }
}
