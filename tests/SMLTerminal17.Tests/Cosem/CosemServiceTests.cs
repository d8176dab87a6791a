/*
 * Runs the COSEM command service end to end against a meter process reached over TCP, and checks
 * its validation and error paths without a meter. Every test composes its own MEF container, so
 * nothing is shared between tests. It loads commands from the command list and builds a context
 * with NewContext. It then creates the request, optionally sends it, and reads the response
 * through the same context. Request-side methods must run before response-side ones, because the
 * response is checked against the transaction id stored on each command.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Resources;
using System.Threading.Tasks;
using Ralvenor.Fennedor.Drivers.CommonPhyIO;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Context;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Interfaces;
using Ralvenor.Fennedor.Drivers.SML.Client;
using Ralvenor.Fennedor.Drivers.SML.Client.Interfaces;
using Ralvenor.Fennedor.Drivers.SML.Cosem;
using Ralvenor.Fennedor.Drivers.SML.Cosem.Interfaces;
using Ralvenor.Fennedor.Drivers.SML.Cosem.Models;
using Ralvenor.Fennedor.Drivers.SML.Data;
using Ralvenor.Fennedor.Drivers.SML.Data.Models;
using Ralvenor.Fennedor.Drivers.SML.Utilities;
using Ralvenor.Fennedor.Drivers.SML.Xml;
using Ralvenor.Fennedor.Drivers.SML.Xml.Interfaces;
using Ralvenor.Fennedor.Drivers.Trace;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;
using SMLTerminal17.Tests.Sml;
using Xunit;

namespace SMLTerminal17.Tests.Cosem
{
    /// <summary>
    /// The COSEM command service as 006 uses it: composed by MEF, contexts built as
    /// CommandService builds them, talking to the stand-in meter over SMLIOEthernet.
    /// </summary>
    public class CosemServiceTests
    {
        /// <summary>
        /// The tests pick commands by position: group 0, command 0 as boot, command 1 as reset and
        /// command 2 as serverId. Reordering cmdlist.xml breaks these tests.
        /// </summary>
        private static readonly string CmdListPath = Path.Combine(AppContext.BaseDirectory, "Cosem", "cmdlist.xml");

        /// <summary>
        /// Expected error texts are looked up by key in the SML assembly's own resources, so the
        /// assertions hold whatever wording or language those resources have.
        /// </summary>
        private static readonly ResourceManager SmlResources =
            new ResourceManager("Ralvenor.Fennedor.Drivers.SML.Properties.Resources", typeof(SML104Cosem).Assembly);

        #region Jobs

        [Fact]
        public async Task WriteThenRead_OverEthernet_ReadShowsWrittenValue()
        {
            CompositionContainer container = Compose();
            ISMLCosemService cosem = container.GetExportedValue<ISMLCosemService>();
            CosemCommandGroupList list = cosem.GetCosemCmdListFile(CmdListPath);
            CosemCommand boot = list.CosemCommandGroups[0].CosemCommands[0];
            CosemCommand serverId = list.CosemCommandGroups[0].CosemCommands[2];
            // Sets the field the write request sends; the later read is expected to return this
            // same "0".
            boot.Attributes[0].Fields[0].Value = "0";

            // The meter is given the port 0 argument, and the tests always connect through
            // meter.Port rather than a fixed number. The --value argument presets what the meter
            // returns when the serverId command is read.
            using (var meter = new ClientMeter("sml", "--tcp", "0", "--value", "0100600100FF@000102=hex:0A0153544E0000000001"))
            {
                SMLCosemContext write = NewContext(container, CosemAccessTypes.Write, meter.Port, boot);
                SMLFile request = cosem.ProcessCosemRequest(write);
                // The response must be processed on the same context as the request; writing the
                // request does not by itself check the meter's answer.
                await cosem.ProcessCosemResponseAsync(write);

                // The command is carried by the message at index 1 of the request file, so every
                // assertion reads that index.
                var set = (SMLSetProcParameterReq)request.SmlMessage[1].Item;
                Assert.Equal(new byte[] { 0, 0, 99, 99, 100, 255 }, set.parameterTreePath[0]);
                Assert.Equal(new byte[] { 0, 1, 2 }, set.parameterTree.parameterName);
                // Creating the request stores the message's transaction id and run id on the
                // command. The response is matched against these stored values.
                Assert.Equal(request.SmlMessage[1].transactionId, boot.transactionId);
                Assert.Equal(boot.RunId, ((SMLDataReqResBase)request.SmlMessage[1].Item).CommonId);
                // A write produces no consolidated values; only a read fills them.
                Assert.Empty(boot.ConsolidatedValues);
                Assert.Contains("SetProcParameterRequest", write.XmlFromReqFile);

                // Both commands go into one request, and each one receives its own consolidated
                // value from the response.
                SMLCosemContext read = NewContext(container, CosemAccessTypes.Read, meter.Port, boot, serverId);
                cosem.ProcessCosemRequest(read);
                SMLFile response = cosem.ProcessCosemResponse(read);

                Assert.IsType<SMLGetProcParameterRes>(response.SmlMessage[1].Item);
                CosemConsolidatedValue value = Assert.Single(boot.ConsolidatedValues);
                Assert.Equal("Value", value.Name);
                Assert.Equal("0", value.Value);
                value = Assert.Single(serverId.ConsolidatedValues);
                Assert.Equal("ServerId", value.Name);
                Assert.Equal("0A0153544E0000000001", value.Value);
                // For this field, the Tag holds the same hex text as the Value.
                Assert.Equal("0A0153544E0000000001", value.Tag);
                Assert.Contains("GetProcParameterResponse", read.XmlFromResFile);
            }
        }

        [Fact]
        public async Task Action_OverEthernet_SendsSelectedMethodAndIsAcknowledged()
        {
            CompositionContainer container = Compose();
            ISMLCosemService cosem = container.GetExportedValue<ISMLCosemService>();
            CosemCommand reset = cosem.GetCosemCmdListFile(CmdListPath).CosemCommandGroups[0].CosemCommands[1];
            // An action request needs a selected method attribute. Without it, CreateClientRequest
            // throws, as CreateClientRequest_ActionWithoutMethod_NoMethodSelected shows.
            reset.SelectMethodAttribute = reset.Attributes[0];

            using (var meter = new ClientMeter("sml", "--tcp", "0"))
            {
                SMLCosemContext action = NewContext(container, CosemAccessTypes.Action, meter.Port, reset);
                SMLFile request = await cosem.ProcessCosemRequestAsync(action);
                SMLFile response = await cosem.ProcessCosemResponseAsync(action);

                var set = (SMLSetProcParameterReq)request.SmlMessage[1].Item;
                // The method attribute's name becomes the parameter name, and its single field
                // becomes the one child, named "Data".
                Assert.Equal(new byte[] { 0, 9, 1 }, set.parameterTree.parameterName);
                SMLTree field = Assert.Single(set.parameterTree.child_List);
                Assert.Equal("Data", SMLStringEncoding.GetString(field.parameterName));
                Assert.Equal((byte)7, ((SMLProcParValueSmlValue)field.parameterValue.Item).Item);
                // An attention response to an action counts as success, and it leaves no
                // consolidated values.
                Assert.IsType<SMLAttentionRes>(response.SmlMessage[1].Item);
                Assert.Empty(reset.ConsolidatedValues);
            }
        }

        [Fact]
        public void Mef_ExportsServicesAndComposesXmlAndCosemService()
        {
            CompositionContainer container = Compose();

            Assert.IsType<IOTracer>(container.GetExportedValue<IIOTracer>());
            Assert.IsType<SMLClient>(container.GetExportedValue<ISMLClientService>());
            Assert.IsType<SMLFile2Xml>(container.GetExportedValue<ISMLFile2Xml>());
            Assert.IsType<SML104Xml>(container.GetExportedValue<ISMLXmlService>());
            Assert.IsType<SML104Cosem>(container.GetExportedValue<ISMLCosemService>());
        }

        #endregion

        #region Validate

        /// <summary>
        /// Validate returns an empty string for a valid value and the localized error text
        /// otherwise. Even with type none, the number must fit the SML type: "256" is over 255, the
        /// largest valUnsigned8, so it fails. Type list accepts only ids present in the
        /// validations: "90" is found, "91" is not. Type range reads the pattern "-10..10": -5
        /// passes and 11 fails.
        /// </summary>
        [Theory]
        [InlineData(FieldValidationTypes.none, SMLTypes.valVisibleString, "any text", "", null)]
        [InlineData(FieldValidationTypes.none, SMLTypes.valUnsigned8, "256", "", "SML104Cosem_Validate_NumberError")]
        [InlineData(FieldValidationTypes.regex, SMLTypes.valVisibleString, "AB12", "^[A-Z0-9]{1,8}$", null)]
        [InlineData(FieldValidationTypes.regex, SMLTypes.valVisibleString, "ab-12", "^[A-Z0-9]{1,8}$", "SML104Cosem_Validate_RegexError")]
        [InlineData(FieldValidationTypes.list, SMLTypes.valUnsigned8, "90", "", null)]
        [InlineData(FieldValidationTypes.list, SMLTypes.valUnsigned8, "91", "", "SML104Cosem_Validate_ListError")]
        [InlineData(FieldValidationTypes.range, SMLTypes.valInteger16, "-5", "-10..10", null)]
        [InlineData(FieldValidationTypes.range, SMLTypes.valInteger16, "11", "-10..10", "SML104Cosem_Validate_RangeError")]
        public void Validate_ValidAndInvalidValuePerType(FieldValidationTypes type, SMLTypes smlType, string value, string pattern, string errorKey)
        {
            ISMLCosemService cosem = Compose().GetExportedValue<ISMLCosemService>();
            // The list cases compare against these Ids. The regex and range cases use the Pattern,
            // which is the same on both entries.
            CosemValidation[] validations = new[]
            {
                new CosemValidation() { Id = "90", Pattern = pattern },
                new CosemValidation() { Id = "0", Pattern = pattern },
            };

            string result = cosem.Validate(type, smlType, value, validations);

            // A null key means the value is valid, and then the result must be exactly "".
            Assert.Equal(errorKey == null ? "" : SmlResources.GetString(errorKey), result);
        }

        #endregion

        #region Errors

        [Fact]
        public void CreateCosemResponse_ForeignTransactionId_Mismatch()
        {
            // No meter is started here; the response file is set by hand after the request is
            // created.
            CompositionContainer container = Compose();
            ISMLCosemService cosem = container.GetExportedValue<ISMLCosemService>();
            CosemCommand boot = cosem.GetCosemCmdListFile(CmdListPath).CosemCommandGroups[0].CosemCommands[0];
            SMLCosemContext context = NewContext(container, CosemAccessTypes.Read, 1, boot);
            // The request is created first so the command holds a transaction id; the hand-made
            // response then carries a different one.
            cosem.CreateClientRequest(context);
            context.ClientContext.ResponseFile = new SMLFile()
            {
                SmlMessage = new[] { new SMLMessage() { transactionId = SMLStringEncoding.GetBytes("X99999"), Item = new SMLPublicOpenRes() } }
            };

            var ex = Assert.Throws<ApplicationException>(() => cosem.CreateCosemResponse(context));

            Assert.Equal(SmlResources.GetString("SML104Cosem_Response_TransactioIdMismatch"), ex.Message);
        }

        [Fact]
        public void CreateCosemResponse_AttentionToRead_Unexpected()
        {
            CompositionContainer container = Compose();
            ISMLCosemService cosem = container.GetExportedValue<ISMLCosemService>();
            CosemCommand boot = cosem.GetCosemCmdListFile(CmdListPath).CosemCommandGroups[0].CosemCommands[0];
            SMLCosemContext context = NewContext(container, CosemAccessTypes.Read, 1, boot);
            SMLFile request = cosem.CreateClientRequest(context);
            context.ClientContext.ResponseFile = new SMLFile()
            {
                SmlMessage = new[]
                {
                    new SMLMessage()
                    {
                        // The matching transaction id gets past the mismatch check, so the error
                        // comes from an attention reply to a read.
                        transactionId = request.SmlMessage[1].transactionId,
                        Item = new SMLAttentionRes() { attentionNo = "8181C7C7FD00".ToByteArray() }
                    }
                }
            };

            var ex = Assert.Throws<ApplicationException>(() => cosem.CreateCosemResponse(context));

            Assert.Equal(SmlResources.GetString("SML104Cosem_Unexpected_CosemReqResponse"), ex.Message);
        }

        [Fact]
        public void CreateClientRequest_ActionWithoutMethod_NoMethodSelected()
        {
            CompositionContainer container = Compose();
            ISMLCosemService cosem = container.GetExportedValue<ISMLCosemService>();
            CosemCommand reset = cosem.GetCosemCmdListFile(CmdListPath).CosemCommandGroups[0].CosemCommands[1];

            var ex = Assert.Throws<ApplicationException>(() => cosem.CreateClientRequest(NewContext(container, CosemAccessTypes.Action, 1, reset)));

            Assert.Equal(SmlResources.GetString("SML104Cosem_NoMethodSelected"), ex.Message);
        }

        [Fact]
        public void GetCosemCmdListFile_NotACommandList_ThrowsWithMessage()
        {
            ISMLCosemService cosem = Compose().GetExportedValue<ISMLCosemService>();
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // Well-formed XML that still fails as a command list; the error message must name the
            // file path.
            File.WriteAllText(path, "<CosemCommandGroupList Name=\"no namespace\" />");
            try
            {
                var ex = Assert.Throws<ApplicationException>(() => cosem.GetCosemCmdListFile(path));

                Assert.Contains(path, ex.Message);
            }
            finally
            {
                // The temporary file is deleted even when the assertion fails.
                File.Delete(path);
            }
        }

        #endregion

        #region Helpers

        private static CompositionContainer Compose()
        {
            var catalog = new AggregateCatalog(
                new AssemblyCatalog(typeof(IOTracer).Assembly),
                new AssemblyCatalog(typeof(SML104Cosem).Assembly));
            var container = new CompositionContainer(catalog);
            // The tracer writes to a new randomly named file in the temp folder on each call, so
            // parallel tests don't share a trace file.
            container.GetExportedValue<IIOTracer>().Setup(Path.GetTempPath(), Path.GetRandomFileName(), 0, 0);
            return container;
        }

        /// <summary>
        /// As CommandService does: a new context and client context per request, the ids from
        /// hex settings, an SMLIOEthernet client to the meter's address and port.
        /// </summary>
        private static SMLCosemContext NewContext(CompositionContainer container, CosemAccessTypes accessType, int port, params CosemCommand[] commands)
        {
            // Each context gets its own physical IO and client context, so contexts don't share
            // connection state.
            IPhysicalIO physicalIO = new SMLIOEthernet(container.GetExportedValue<IIOTracer>());
            physicalIO.Setup(new SMLIOContextEthernet()
            {
                Server = "127.0.0.1",
                Port = port,
                ReceiveTimeout = 5000,
                ServerMode = false
            });

            SMLClientContext client = new SMLClientContext();
            client.ClientId = SMLUtilities.ToByteArray("0102030405060708");
            client.ServerId = SMLUtilities.ToByteArray("0A0153544E0000000001");
            client.Username = SMLUtilities.ToByteArray("");
            client.Password = SMLUtilities.ToByteArray("");
            client.AbortOnErrorCode = 0;
            client.PhysicalIO = physicalIO;
            client.IsHDLC = false;

            // CreateXML must be true for XmlFromReqFile and XmlFromResFile to be checked in
            // WriteThenRead.
            return new SMLCosemContext()
            {
                CreateXML = true,
                AccessType = accessType,
                ClientContext = client,
                CosemCommandList = commands,
            };
        }

        #endregion
    }
}
