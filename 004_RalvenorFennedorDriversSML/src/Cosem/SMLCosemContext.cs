using Ralvenor.Fennedor.Drivers.SML.Client;
using Ralvenor.Fennedor.Drivers.SML.Cosem.Models;
using Ralvenor.Fennedor.Drivers.SML.Data.Models;

namespace Ralvenor.Fennedor.Drivers.SML.Cosem
{
    /// <summary>
    /// Cosem service context class
    /// </summary>
    public class SMLCosemContext
    {
        /// <summary>
        /// Gets or sets whether the request and response are also given as XML text.
        /// </summary>
        public bool CreateXML { get; set; }

        /// <summary>
        /// Gets or sets what is done with the commands: read, write or a method call.
        /// </summary>
        public CosemAccessTypes AccessType { get; set; }

        /// <summary>
        /// Carries the channel, the ids and credentials, and the encoded request and raw response
        /// between the encode, transmit and receive steps.
        /// </summary>
        public SMLClientContext ClientContext { get; set; }

        /// <summary>
        /// Gets or sets the commands of one request. Each gets its RunId and transactionId from
        /// the request and its ConsolidatedValues from the response.
        /// </summary>
        public CosemCommand[] CosemCommandList { get; set; }

        /// <summary>
        /// Gets or sets the request.
        /// This is a data model
        /// </summary>
        public SMLFile RequestFile { get; set; }

        /// <summary>
        /// Gets or sets the XML text of the request (only when CreateXML is set).
        /// </summary>
        public string XmlFromReqFile { get; set; }

        /// <summary>
        /// Gets or sets the XML text of the response (only when CreateXML is set).
        /// </summary>
        public string XmlFromResFile { get; set; }
    }
}
