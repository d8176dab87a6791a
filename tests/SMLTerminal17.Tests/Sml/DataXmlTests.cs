using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using Ralvenor.Fennedor.Drivers.CommonPhyIO;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Context;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Interfaces;
using Ralvenor.Fennedor.Drivers.SML.Client;
using Ralvenor.Fennedor.Drivers.SML.Data.Models;
using Ralvenor.Fennedor.Drivers.SML.Utilities;
using Ralvenor.Fennedor.Drivers.SML.Xml;
using Ralvenor.Fennedor.Drivers.SML.Xml.Interfaces;
using Ralvenor.Fennedor.Drivers.Trace;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;
using Xunit;

namespace SMLTerminal17.Tests.Sml
{
    /// <summary>
    /// SML XML 1.04 request files read by the XML service (ISMLXmlService) and written back by
    /// SMLFile2Xml, composed as the program composes them. Nothing is sent.
    /// </summary>
    public class DataXmlTests
    {
        private const string RequestXml =
            "<?xml version=\"1.0\" encoding=\"utf-16\"?>" +
            "<SML_XML_1_04 xmlns=\"http://www.sym2.org\"><smlXmlBody><smlFile>" +
            "<SmlMessage><OpenRequest><clientId>0102</clientId><reqFileId>00</reqFileId><serverId>0A0149534B00047A5544</serverId></OpenRequest></SmlMessage>" +
            "<SmlMessage><groupNo>1</groupNo><GetProcParameterRequest><parameterTreePath><path_Entry>0100600100FF</path_Entry></parameterTreePath><attribute>02</attribute></GetProcParameterRequest></SmlMessage>" +
            "<SmlMessage><SetProcParameterRequest><parameterTreePath><path_Entry>81</path_Entry></parameterTreePath><parameterTree><parameterName>81</parameterName>" +
            "<parameterValue><smlValue><valUnsigned16>900</valUnsigned16></smlValue></parameterValue>" +
            "<child_List><tree_Entry><parameterName>82</parameterName><parameterValue><smlTime><secIndex>7</secIndex></smlTime></parameterValue></tree_Entry></child_List>" +
            "</parameterTree></SetProcParameterRequest></SmlMessage>" +
            "<SmlMessage><GetListRequest><clientId>0102</clientId><listName>0100620AFFFF</listName></GetListRequest></SmlMessage>" +
            "<SmlMessage><CloseRequest /></SmlMessage>" +
            "</smlFile></smlXmlBody></SML_XML_1_04>";

        [Fact]
        public void RequestXml_ReadsIntoSmlFile_AndIsWrittenBack()
        {
            SML104Xml xml = Compose(out SML104XmlContext ctx);
            ctx.XmlSourceText = RequestXml;

            SMLFile request = xml.CreateClientRequest(ctx);

            Assert.Equal(5, request.SmlMessage.Length);
            var open = Assert.IsType<SMLPublicOpenReq>(request.SmlMessage[0].Item);
            Assert.Equal("0A0149534B00047A5544", open.serverId.ToHexNibbles());
            var get = Assert.IsType<SMLGetProcParameterReq>(request.SmlMessage[1].Item);
            Assert.Equal((byte)1, request.SmlMessage[1].groupNo);
            Assert.Equal("1-0:96.1.0.255", SMLDataBase.ToObis(get.parameterTreePath[0]));
            var set = Assert.IsType<SMLSetProcParameterReq>(request.SmlMessage[2].Item);
            Assert.Equal((ushort)900, ((SMLProcParValueSmlValue)set.parameterTree.parameterValue.Item).Item);
            Assert.Equal(7u, ((SMLTime)set.parameterTree.child_List[0].parameterValue.Item).Item);
            Assert.Equal("0100620AFFFF", Assert.IsType<SMLGetListReq>(request.SmlMessage[3].Item).listName.ToHexNibbles());
            Assert.IsType<SMLPublicCloseReq>(request.SmlMessage[4].Item);
            Assert.Equal(5, request.SmlMessage.Select(m => ((SMLDataReqResBase)m.Item).CommonId).Distinct().Count());

            // The written text carries the generated ids and reads back to the same bodies.
            Assert.Contains("<transactionId>" + request.SmlMessage[0].transactionId.ToHexNibbles() + "</transactionId>", ctx.XmlRequestText);
            SML104Xml xml2 = Compose(out SML104XmlContext ctx2);
            ctx2.XmlSourceText = ctx.XmlRequestText;
            SMLFile again = xml2.CreateClientRequest(ctx2);
            for (int i = 0; i < request.SmlMessage.Length; i++)
            {
                Assert.Equal(Body(request.SmlMessage[i]), Body(again.SmlMessage[i]));
            }
        }

        [Fact]
        public void RequestXml_SingleMessageIsWrapped_EmptyBodyIsRejected()
        {
            SML104Xml xml = Compose(out SML104XmlContext ctx);
            ctx.XmlSourceText = "<SML_XML_1_04 xmlns=\"http://www.sym2.org\"><smlXmlBody><smlMessage><CloseRequest /></smlMessage></smlXmlBody></SML_XML_1_04>";
            Assert.IsType<SMLPublicCloseReq>(Assert.Single(xml.CreateClientRequest(ctx).SmlMessage).Item);

            ctx.XmlSourceText = "<SML_XML_1_04 xmlns=\"http://www.sym2.org\"><smlXmlBody /></SML_XML_1_04>";
            Assert.Throws<SML104XmlException>(() => xml.CreateClientRequest(ctx));
        }

        [Fact]
        public void RequestXml_WithUtf8Declaration_IsRead()
        {
            SML104Xml xml = Compose(out SML104XmlContext ctx);
            ctx.XmlSourceText = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<SML_XML_1_04 xmlns=\"http://www.sym2.org\"><smlXmlBody><smlMessage><CloseRequest /></smlMessage></smlXmlBody></SML_XML_1_04>";

            Assert.IsType<SMLPublicCloseReq>(Assert.Single(xml.CreateClientRequest(ctx).SmlMessage).Item);
        }

        private static byte[] Body(SMLMessage message)
        {
            return SMLTF.ToSMLMessage(message).MessageBody.Encode().ToArray();
        }

        /// <summary>
        /// The XML service from the MEF exports of DriverTrace and DriverSML, and a context as
        /// CommandService.SendXmlRequest builds it (TCP line set up, not connected).
        /// </summary>
        private static SML104Xml Compose(out SML104XmlContext ctx)
        {
            var container = new CompositionContainer(new AggregateCatalog(
                new AssemblyCatalog(typeof(IOTracer).Assembly), new AssemblyCatalog(typeof(SMLClient).Assembly)));
            IIOTracer tracer = container.GetExportedValue<IIOTracer>();
            tracer.Setup(Path.GetTempPath(), Path.GetRandomFileName(), 0, 0);
            IPhysicalIO io = new SMLIOEthernet(tracer);
            io.Setup(new SMLIOContextEthernet { Server = "127.0.0.1", Port = 1, ReceiveTimeout = 1000, ServerMode = false });
            ctx = new SML104XmlContext { ClientContext = new SMLClientContext { ClientId = new byte[] { 1, 2 }, PhysicalIO = io } };
            return (SML104Xml)container.GetExportedValue<ISMLXmlService>();
        }
    }
}
