/*
 * Declares an SML service driven by an SML104XmlContext that processes, transmits and receives
 * requests and responses as SMLFile objects, with Task forms for all of these.
 */
#region Using Directives

using Ralvenor.Fennedor.Drivers.SML.Data.Models;
using System.Threading.Tasks;

#endregion

namespace Ralvenor.Fennedor.Drivers.SML.Xml.Interfaces
{
    public interface ISMLXmlService
    {
        SMLFile ProcessXmlRequest( SML104XmlContext context );

        Task<SMLFile> ProcessXmlRequestAsync( SML104XmlContext context );

        int TransmitClientRequest( SML104XmlContext context );

        Task<int> TransmitClientRequestAsync( SML104XmlContext context );

        SMLFile ProcessXmlResponse( SML104XmlContext context );

        Task<SMLFile> ProcessXmlResponseAsync( SML104XmlContext context );

        SMLFile ReceiveClientResponse( SML104XmlContext context );

        Task<SMLFile> ReceiveClientResponseAsync( SML104XmlContext context );

        /// <summary>
        /// The only member that returns a string, and the only one without an async form.
        /// </summary>
        string CreateXmlResponse( SML104XmlContext context );
    }
}
