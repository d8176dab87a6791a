using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using Ralvenor.Fennedor.Drivers.SML.Client;
using Ralvenor.Fennedor.Drivers.SML.Client.Interfaces;
using Ralvenor.Fennedor.Drivers.SML.Data.Models;
using Ralvenor.Fennedor.Drivers.SML.Utilities;

using Ralvenor.Fennedor.Drivers.SML.Xml.Interfaces;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;
using Ralvenor.Fennedor.Drivers.Trace;
using System.Threading.Tasks;

namespace Ralvenor.Fennedor.Drivers.SML.Xml
{
    /// <summary>
    /// MEF export; the importing constructor receives the tracer, the client service and the
    /// SML-to-XML serializer from the container.
    /// </summary>
    [Export(typeof(ISMLXmlService))]
    public class SML104Xml : ISMLXmlService
    {
        private ISMLClientService _ClientService;
        private IIOTracer _Tracer;
        private ISMLFile2Xml _XmlSerializer;
        private StringBuilder _XmlValidationErrors = new StringBuilder();

        #region ctor
        [ImportingConstructor]
        public SML104Xml(IIOTracer tracer, ISMLClientService clientService, ISMLFile2Xml xmlSerializer)
        {
            _Tracer = tracer;
            _ClientService = clientService;
            _XmlSerializer = xmlSerializer;
        }

        #endregion

        #region ISmlXmlService Members
        /// <summary>
        /// Processes the XML request.
        /// Creates a SML request, submits it to the client and receives a response.
        /// </summary>
        /// <param name="xmlContext">The XML context.</param>
        /// <returns></returns>
        public SMLFile ProcessXmlRequest(SML104XmlContext xmlContext)
        {
            // The request must be built and encoded before transmitting, because encoding fills
            // the client context that TransmitClientRequest sends.
            SMLFile request = CreateClientRequest(xmlContext);
            // The transmit result is discarded here; only the decoded request model is returned.
            this.TransmitClientRequest(xmlContext);
            return request;
        }

        /// <summary>
        /// Processes the XML request async.
        /// Creates a SML request, submits it to the client and receives a response.
        /// </summary>
        /// <param name="xmlContext">The XML context.</param>
        /// <returns></returns>
        public async Task<SMLFile> ProcessXmlRequestAsync(SML104XmlContext xmlContext)
        {
            SMLFile request = CreateClientRequest(xmlContext);
            await this.TransmitClientRequestAsync(xmlContext);
            return request;
        }

        /// <summary>
        /// Creates the client request.
        /// </summary>
        /// <param name="xmlContext">The XML context.</param>
        /// <returns></returns>
        public SMLFile CreateClientRequest(SML104XmlContext xmlContext)
        {
            //
            // get request from xml
            //
            SMLXML104 xmlFile = this.DeserializeXmlText(xmlContext.XmlSourceText);

            // The XML body holds either a whole SMLFile or a single SMLMessage; anything else is
            // rejected below.
            if (xmlFile.smlXmlBody.Item is SMLFile)
            {
                SMLFile request = (SMLFile)xmlFile.smlXmlBody.Item;
                // EncodeRequest reads the request from the client context, so it must be assigned
                // first.
                xmlContext.ClientContext.RequestFile = request;
                //
                // encode request data
                // generate SMLMessage.transactionId
                // 
                _ClientService.EncodeRequest(xmlContext.ClientContext);
                //
                // xml response mapping
                //
                foreach (SMLMessage message in request.SmlMessage)
                {
                    ((SMLDataReqResBase)message.Item).CommonId = SMLDataReqResBase.GetNextCommonId();
                }

                // Request must stay set on the context, since CreateXmlResponse later looks up
                // each response's request by transaction id.
                xmlContext.Request = request;
                // Serialized after encoding and id assignment, so the request XML carries the
                // generated transaction ids and common ids.
                xmlContext.XmlRequestText = _XmlSerializer.Serialize(request);

                return request;
            }
            else if (xmlFile.smlXmlBody.Item is SMLMessage)
            {
                // A single message is wrapped in a new SMLFile so it takes the same encode and
                // serialize path as a full file.
                SMLFile request = new SMLFile();
                request.SmlMessage = new SMLMessage[] { (SMLMessage)xmlFile.smlXmlBody.Item };
                xmlContext.ClientContext.RequestFile = request;
                // Every message Item is cast to SMLDataReqResBase below; an Item of another type
                // throws InvalidCastException.
                _ClientService.EncodeRequest(xmlContext.ClientContext);

                foreach (SMLMessage message in request.SmlMessage)
                {
                    ((SMLDataReqResBase)message.Item).CommonId = SMLDataReqResBase.GetNextCommonId();
                }

                xmlContext.XmlRequestText = _XmlSerializer.Serialize(request);
                xmlContext.Request = request;
                return request;
            }
            else
            {
                // Reached when the body item is neither an SMLFile nor an SMLMessage.
                throw new SML104XmlException("Invalid XML request");
            }

        }

        /// <summary>
        /// Transmits the client request.
        /// </summary>
        /// <param name="xmlContext">The XML context.</param>
        /// <returns></returns>
        public int TransmitClientRequest(SML104XmlContext xmlContext)
        {
            // Sends whatever EncodeRequest left in the client context; CreateClientRequest must
            // run first.
            return _ClientService.TransmitRequest(xmlContext.ClientContext);
        }

        /// <summary>
        /// Transmits the client request async.
        /// </summary>
        /// <param name="xmlContext">The XML context.</param>
        /// <returns></returns>
        public async Task<int> TransmitClientRequestAsync(SML104XmlContext xmlContext)
        {
            return await _ClientService.TransmitRequestAsync(xmlContext.ClientContext);
        }

        /// <summary>
        /// Processes the XML response.
        /// Reads the response read from client. The response is sent as an xml string.
        /// </summary>
        /// <param name="xmlContext">The XML context.</param>
        /// <returns></returns>
        public SMLFile ProcessXmlResponse(SML104XmlContext xmlContext)
        {
            // The response must be stored on the context before CreateXmlResponse, which reads
            // xmlContext.Response.
            SMLFile response = this.ReceiveClientResponse(xmlContext);
            // The XML text goes to xmlContext.XmlResponseText; the method returns the model.
            this.CreateXmlResponse(xmlContext);
            
            return response;
        }

        /// <summary>
        /// Processes the XML response async.
        /// Reads the response read from client. The response is sent as an xml string.
        /// </summary>
        /// <param name="xmlContext">The XML context.</param>
        /// <returns></returns>
        public async Task<SMLFile> ProcessXmlResponseAsync(SML104XmlContext xmlContext)
        {
            SMLFile response = await this.ReceiveClientResponseAsync(xmlContext);
            this.CreateXmlResponse(xmlContext);

            return response;
        }

        /// <summary>
        /// Creates the XML response.
        /// </summary>
        /// <param name="xmlContext">The XML context.</param>
        /// <returns></returns>
        public string CreateXmlResponse(SML104XmlContext xmlContext)
        {
            // Context Request and Response must both be set; a null either way throws
            // NullReferenceException in the loop.
            string xmlMessage;
            //
            // searching common-ids by transaction-id
            //
            foreach (SMLMessage message in xmlContext.Response.SmlMessage)
            {
                // Responses are matched to requests by transaction id, taking the first match if
                // ids repeat.
                SMLMessage req = xmlContext.Request.SmlMessage.Where(r => SMLUtilities.CompareByteArry(r.transactionId, message.transactionId)).FirstOrDefault();

                // A response without a matching request keeps its own CommonId, so unmatched
                // answers are serialized unlinked.
                if (req != null)
                {
                    ((SMLDataReqResBase)message.Item).CommonId = ((SMLDataReqResBase)req.Item).CommonId;
                }
            }

            xmlMessage = _XmlSerializer.Serialize(xmlContext.Response);
            xmlContext.XmlResponseText = xmlMessage;
            return xmlMessage;
        }

        /// <summary>
        /// Receives the client response.
        /// </summary>
        /// <param name="xmlContext">The XML context.</param>
        /// <returns></returns>
        public SMLFile ReceiveClientResponse(SML104XmlContext xmlContext)
        {
            // Stores the decoded response on the context for CreateXmlResponse to link and
            // serialize.
            SMLFile response = _ClientService.ProcessResponse(xmlContext.ClientContext);
            xmlContext.Response = response;
            return response;
        }

        /// <summary>
        /// Receives the client response.
        /// </summary>
        /// <param name="xmlContext">The XML context.</param>
        /// <returns></returns>
        public async Task<SMLFile> ReceiveClientResponseAsync(SML104XmlContext xmlContext)
        {
            SMLFile response = await _ClientService.ProcessResponseAsync(xmlContext.ClientContext);
            xmlContext.Response = response;
            return response;
        }

        #endregion

        #region helper

        /// <summary>
        /// Deserializes the XML text.
        /// </summary>
        /// <param name="xmlText">The XML text.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        private SMLXML104 DeserializeXmlText(string xmlText)
        {
            // Read the xml source as text, so the encoding it declares does not matter.
            using (var xmlStream = new StringReader(xmlText))
            {
                XmlSerializer dserializer = new XmlSerializer(typeof(SMLXML104));

                // Create new instance of XmlReader with default settings.
                using (XmlReader reader = XmlReader.Create(xmlStream))
                {
                    // The catch only rethrows, so deserialization errors reach the caller
                    // unchanged.
                    try
                    {
                        return (SMLXML104)dserializer.Deserialize(reader);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Validates the specified XML text.
        /// </summary>
        /// <param name="xmlText">The XML text.</param>
        /// <param name="xsdFilePathName">Name of the XSD file path.</param>
        /// <returns></returns>
        private string Validate(string xmlText, string xsdFilePathName)
        {
            // Errors accumulate in a shared instance buffer, so parallel calls on one instance mix
            // their messages.
            _XmlValidationErrors.Clear();
            XmlReader schemaReader = XmlReader.Create(xsdFilePathName);
            StringReader stringReader = new StringReader(xmlText);
            XmlReaderSettings settings = new XmlReaderSettings();
            // The schema is registered under this namespace; elements in other namespaces are not
            // validated against it.
            settings.Schemas.Add("http://www.sym2.org", schemaReader);
            settings.ValidationType = ValidationType.Schema;
            XmlReader reader = XmlReader.Create(stringReader, settings);
            XmlDocument document = new XmlDocument();
            // With ValidationType.Schema and no handler on the reader, an error during Load throws
            // instead of being collected.
            document.Load(reader);
            System.Xml.Schema.ValidationEventHandler validationHandler = new System.Xml.Schema.ValidationEventHandler(ValidationEventHandler);
            // A second validation pass on the loaded document reports through
            // ValidationEventHandler into the buffer.
            document.Validate(validationHandler);
            // An empty string means no errors or warnings were reported.
            return _XmlValidationErrors.ToString();
        }

        /// <summary>
        /// This method is called when validating xml
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        /// The <see cref="System.Xml.Schema.ValidationEventArgs"/> instance containing the event data.
        /// </param>
        private void ValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs e)
        {
            switch (e.Severity)
            {
                case System.Xml.Schema.XmlSeverityType.Error:
                    {
                        // Entries are appended with no separator, so several messages run together
                        // in one string.
                        _XmlValidationErrors.AppendFormat("Error: {0}", e.Message);
                        break;
                    }
                case System.Xml.Schema.XmlSeverityType.Warning:
                    {
                        _XmlValidationErrors.AppendFormat("Warning: {0}", e.Message);
                        break;
                    }
            }
        }

        #endregion
    }

    /// <summary>
    /// Xml Service context class
    /// </summary>
    public class SML104XmlContext
    {
        /// <summary>
        /// Carries the encoded request and the raw response between the encode, transmit and
        /// receive steps.
        /// </summary>
        public SMLClientContext ClientContext { get; set; }

        /// <summary>
        /// Gets or sets the XML source text.
        /// This sourec is the raw xml export
        /// </summary>
        /// <value>
        /// The XML source text.
        /// </value>
        public string XmlSourceText { get; set; }

        /// <summary>
        /// Gets or sets the XML request text.
        /// </summary>
        /// <value>
        /// The XML request text.
        /// </value>
        public string XmlRequestText { get; set; }

        /// <summary>
        /// Gets or sets the XML response text.
        /// </summary>
        /// <value>
        /// The XML response text.
        /// </value>
        public string XmlResponseText { get; set; }

        /// <summary>
        /// Gets or sets the request.
        /// This is a data model
        /// </summary>
        /// <value>
        /// The request.
        /// </value>
        public SMLFile Request { get; set; }

        /// <summary>
        /// Gets or sets the response.
        /// This is a data model
        /// </summary>
        /// <value>
        /// The response.
        /// </value>
        public SMLFile Response { get; set; }
    }
}
