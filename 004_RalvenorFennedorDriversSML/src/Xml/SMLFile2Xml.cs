/*
 * Turns an SMLFile model into XML text. Serialize wraps the file in an SMLXML104 envelope with a
 * V104 body, runs XmlSerializer into a string, and sends the result to the injected tracer. Any
 * failure is reported as SML104XmlException carrying the original message. The class is exported
 * to MEF as ISMLFile2Xml, and its tracer comes in through the importing constructor.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using Ralvenor.Fennedor.Drivers.SML.Data.Models;
using Ralvenor.Fennedor.Drivers.SML.Xml.Interfaces;
using Ralvenor.Fennedor.Drivers.Trace;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;

namespace Ralvenor.Fennedor.Drivers.SML.Xml
{
    [Export(typeof(ISMLFile2Xml))]
    public class SMLFile2Xml : ISMLFile2Xml
    {
        private IIOTracer _Tracer;

        #region ctor
        [ImportingConstructor]
        public SMLFile2Xml(IIOTracer tracer)
        {
            _Tracer = tracer;
        }
        #endregion

        #region ISMLFile2Xml Members
        /// <summary>
        /// Serializes the specified file.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns></returns>
        /// <exception cref="SML104XmlException"></exception>
        public string Serialize(SMLFile file)
        {
            string xmlText = null;
            try
            {
                SMLXML104 xmlFile = new SMLXML104(new SMLXMLBodyV104(file));
                xmlText = this.SerializeData(xmlFile);
                _Tracer.Trace(_Tracer.CreateMessage("SMLFile2Xml", xmlText, IOTraceData.Directions.Out), IOTraceDataDefinition.Debug);

            }
            catch (Exception ex)
            {
                // On failure the exception message is traced at debug level, then rethrown as
                // SML104XmlException, so callers see only that type, with the original message
                // appended after its prefix.
                _Tracer.Trace(_Tracer.CreateMessage("SMLFile2Xml", ex.Message, IOTraceData.Directions.Out), IOTraceDataDefinition.Debug);
                throw new SML104XmlException(ex.Message);
            }
            return xmlText;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Serializes the data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        private string SerializeData(SMLXML104 data)
        {
            // A new serializer is built on each call, and the text comes from a StringWriter, so
            // the XML declaration it writes names UTF-16.
            XmlSerializer serializer = new XmlSerializer(typeof(SMLXML104));
            StringWriter textWriter = new StringWriter();
            serializer.Serialize(textWriter, data);
            return textWriter.ToString();
        }
        #endregion

    }
}
