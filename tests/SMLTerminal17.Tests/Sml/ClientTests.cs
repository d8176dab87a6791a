/*
 * Runs the SML client and XML services from a MEF container against the in-process meter. The
 * meter is reached over TCP, over a pty serial line and with HDLC on that line, and a TCP fake
 * returns chosen bytes. Job tests build a request file, call EncodeRequest, TransmitRequest and
 * ProcessResponse, and check the answers the meter stored or computed. Rule tests pin HDLC frame
 * bytes, the CRC error and the receive timeout.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel.Composition.Hosting;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using Ralvenor.Fennedor.Drivers.CommonPhyIO;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Context;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Interfaces;
using Ralvenor.Fennedor.Drivers.SML.Client;
using Ralvenor.Fennedor.Drivers.SML.Client.Interfaces;
using Ralvenor.Fennedor.Drivers.SML.Data.Models;
using Ralvenor.Fennedor.Drivers.SML.Hdlc.Frames;
using Ralvenor.Fennedor.Drivers.SML.Xml;
using Ralvenor.Fennedor.Drivers.SML.Xml.Interfaces;
using Ralvenor.Fennedor.Drivers.Trace;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;
using SMLTerminal17.Tests.Helpers;
using Xunit;

namespace SMLTerminal17.Tests.Sml
{
    /// <summary>
    /// The SML client (ISMLClientService, ISMLXmlService) as 006 CommandService uses it, against
    /// the stand-in meter on each line.
    /// </summary>
    public class ClientTests
    {
        /// <summary>
        /// Energy is the parameter path most tests seed and read; Unknown is one the meter holds
        /// nothing for, which draws an attention response.
        /// </summary>
        private static readonly byte[] Energy = Convert.FromHexString("0100010800FF");
        private static readonly byte[] Unknown = Convert.FromHexString("0100000000FF");
        private static readonly byte[] ClientId = Convert.FromHexString("01020304050607");
        /// <summary>
        /// The SML assembly's own resources, so error tests compare against the exact message text.
        /// </summary>
        private static readonly ResourceManager SmlTexts =
            new ResourceManager("Ralvenor.Fennedor.Drivers.SML.Properties.Resources", typeof(SMLClient).Assembly);

        #region jobs

        [Fact]
        public void RoundTrip_Ethernet_AnswersFromWhatWasSentAndStored()
        {
            // Each test builds its own container, so the tracer and client it hands out are not
            // shared with other tests.
            var mef = new Mef();
            // --tcp 0 lets the meter choose a free port, read back through meter.Port; it starts
            // with 7 stored under a path other than Energy.
            using var meter = new ClientMeter("sml", "--tcp", "0", "--value", "0100020800FF=u32:7");
            SMLClientContext ctx = mef.Context(Ethernet(mef.Tracer, meter.Port, 3000));
            // Six messages in order: open, set Energy to 42, read Energy, read Unknown, list all
            // values, close.
            ctx.RequestFile = File(new SMLPublicOpenReq { clientId = ClientId },
                new SMLSetProcParameterReq
                {
                    parameterTreePath = new[] { Energy },
                    parameterTree = new SMLTree { parameterName = Energy, parameterValue = new SMLProcParValue(new SMLProcParValueSmlValue(42u)) }
                },
                new SMLGetProcParameterReq { parameterTreePath = new[] { Energy } },
                new SMLGetProcParameterReq { parameterTreePath = new[] { Unknown } },
                new SMLGetListReq { clientId = ClientId },
                new SMLPublicCloseReq());

            // Each round-trip test calls these three in this order; ProcessResponse returns the
            // decoded response file.
            mef.Client.EncodeRequest(ctx);
            mef.Client.TransmitRequest(ctx);
            SMLFile res = mef.Client.ProcessResponse(ctx);

            // Responses carry the request transaction ids in the same order, so index i answers
            // request i.
            Assert.Equal(ctx.RequestFile.SmlMessage.Select(m => m.TransactionId), res.SmlMessage.Select(m => m.TransactionId));
            Assert.Equal(((SMLPublicOpenReq)ctx.RequestFile.SmlMessage[0].Item).reqFileId, Assert.IsType<SMLPublicOpenRes>(res.SmlMessage[0].Item).reqFileId);
            // The set is answered by an attention response, compared as hex, and not by a response
            // of its own type.
            Assert.Equal("8181C7C7FD00", Convert.ToHexString(Assert.IsType<SMLAttentionRes>(res.SmlMessage[1].Item).attentionNo));
            Assert.Equal(42u, ValueOf(Assert.IsType<SMLGetProcParameterRes>(res.SmlMessage[2].Item).parameterTree));
            Assert.Equal("8181C7C7FE06", Convert.ToHexString(Assert.IsType<SMLAttentionRes>(res.SmlMessage[3].Item).attentionNo));
            SMLListEntry[] list = Assert.IsType<SMLGetListRes>(res.SmlMessage[4].Item).valList;
            // The seeded 7 comes first and the 42 just set comes second, so the set reached the
            // meter's store.
            Assert.Equal(new object[] { 7u, 42u }, list.Select(e => e.GetImplValueChoice()));
            Assert.IsType<SMLPublicCloseRes>(res.SmlMessage[5].Item);
        }

        [Fact]
        public void RoundTrip_ComPortOnPty_ReadsStoredValue()
        {
            var mef = new Mef();
            using var pty = new PtyPair();
            // --tty makes the meter serve PathB while the client opens PathA at 9600 baud.
            using var meter = new ClientMeter("sml", "--tty", pty.PathB, "--value", "0100010800FF=u64:123456");
            SMLClientContext ctx = mef.Context(ComPort(mef.Tracer, pty.PathA, 3000));
            ctx.RequestFile = File(new SMLPublicOpenReq { clientId = ClientId },
                new SMLGetProcParameterReq { parameterTreePath = new[] { Energy } },
                new SMLPublicCloseReq());

            mef.Client.EncodeRequest(ctx);
            mef.Client.TransmitRequest(ctx);
            SMLFile res = mef.Client.ProcessResponse(ctx);

            Assert.Equal(123456ul, ValueOf(Assert.IsType<SMLGetProcParameterRes>(res.SmlMessage[1].Item).parameterTree));
            // The client has closed the serial port by the time ProcessResponse returns.
            Assert.False(ctx.PhysicalIO.IsOpen);
        }

        [Fact]
        public void RoundTrip_Hdlc_GoesThroughTheLinkLayer()
        {
            var mef = new Mef();
            var traced = new ConcurrentQueue<string>();
            // Debug level, with a handler that queues source plus message, gives the HDLC frame
            // lines read below.
            mef.Tracer.Setup(System.IO.Path.GetTempPath(), "unused.log", IOTraceDataDefinition.Debug, 0);
            mef.Tracer.IOTraceDataEvent += (s, e) => traced.Enqueue(e.TraceData.Source + " " + e.TraceData.Message);
            using var pty = new PtyPair();
            using var meter = new ClientMeter("sml", "--tty", pty.PathB, "--value", "0100010800FF=i32:-5");
            SMLClientContext ctx = mef.Context(ComPort(mef.Tracer, pty.PathA, 3000));
            ctx.IsHDLC = true;
            ctx.RequestFile = File(new SMLPublicOpenReq { clientId = ClientId },
                new SMLGetProcParameterReq { parameterTreePath = new[] { Energy } },
                new SMLPublicCloseReq());

            mef.Client.EncodeRequest(ctx);
            mef.Client.TransmitRequest(ctx);
            SMLFile res = mef.Client.ProcessResponse(ctx);

            // The meter was seeded with a signed -5, which comes back boxed as int.
            Assert.Equal(-5, ValueOf(Assert.IsType<SMLGetProcParameterRes>(res.SmlMessage[1].Item).parameterTree));
            // Keeps entries whose source is HDLC and whose message starts with Frm:, and takes the
            // second space-separated word, so "HDLC Frm:UI ..." gives "Frm:UI".
            string[] hdlc = traced.Where(t => t.StartsWith("HDLC Frm:")).Select(t => t.Split(' ')[1]).ToArray();
            Assert.Equal(new[] { "Frm:UI", "Frm:UI", "Frm:SNRM", "Frm:UA", "Frm:I", "Frm:I", "Frm:DISC", "Frm:UA" }, hdlc);
        }

        [Fact]
        public void XmlService_ResponseXmlLinkedToRequestByCommonId()
        {
            var mef = new Mef();
            using var meter = new ClientMeter("sml", "--tcp", "0", "--value", "0100010800FF=u32:99");
            // The request comes from XmlSourceText; after both calls the context also holds
            // XmlRequestText and XmlResponseText, which the asserts search.
            var xmlContext = new SML104XmlContext
            {
                ClientContext = mef.Context(Ethernet(mef.Tracer, meter.Port, 3000)),
                XmlSourceText =
                    "<?xml version=\"1.0\" encoding=\"utf-16\"?><SML_XML_1_04 xmlns=\"http://www.sym2.org\"><smlXmlBody><smlFile>" +
                    "<SmlMessage><OpenRequest><clientId>01020304050607</clientId></OpenRequest></SmlMessage>" +
                    "<SmlMessage><GetProcParameterRequest><parameterTreePath><path_Entry>0100010800FF</path_Entry></parameterTreePath></GetProcParameterRequest></SmlMessage>" +
                    "<SmlMessage><CloseRequest /></SmlMessage></smlFile></smlXmlBody></SML_XML_1_04>",
            };

            SMLFile request = mef.Xml.ProcessXmlRequest(xmlContext);
            SMLFile response = mef.Xml.ProcessXmlResponse(xmlContext);

            // Each of the three requests gets its own CommonId, and the response at the same index
            // carries it back; the second id also shows as a commonId attribute in both XML texts.
            ulong[] ids = request.SmlMessage.Select(m => ((SMLDataReqResBase)m.Item).CommonId).ToArray();
            Assert.Equal(ids, response.SmlMessage.Select(m => ((SMLDataReqResBase)m.Item).CommonId));
            Assert.Equal(3, ids.Distinct().Count());
            Assert.Contains("commonId=\"" + ids[1] + "\"", xmlContext.XmlRequestText);
            Assert.Contains("<GetProcParameterResponse commonId=\"" + ids[1] + "\">", xmlContext.XmlResponseText);
            Assert.Contains("<valUnsigned32>99</valUnsigned32>", xmlContext.XmlResponseText);
        }

        [Fact]
        public void Push_StartRaisesListEventsAcrossIdleTimeouts_StopEndsThem()
        {
            var mef = new Mef();
            using var pty = new PtyPair();
            using var meter = new ClientMeter("sml", "--tty", pty.PathB, "--push", "700", "--value", "0100010800FF=u64:77");
            // Frames come less often than the receive timeout, so the loop sees idle timeouts.
            var push = new SMLPushContext { PhysicalIO = ComPort(mef.Tracer, pty.PathA, 250) };
            // The handler queues each event so the test can wait for it with a timeout.
            var events = new BlockingCollection<SMLPushMessageEventArgs>();
            push.PushMessageReceivedEvent += (s, e) => events.Add(e);

            mef.Client.StartReceivingPushMessages(push);
            // Two events, each awaited up to 5 s, show that reception goes on after the idle
            // timeouts between frames.
            Assert.True(events.TryTake(out SMLPushMessageEventArgs first, 5000));
            Assert.True(events.TryTake(out SMLPushMessageEventArgs second, 5000));
            mef.Client.StopReceivingPushMessages();

            foreach (var e in new[] { first, second })
            {
                Assert.True(e.IsRunning);
                SMLListEntry entry = e.Received.SmlMessage.Select(m => m.Item).OfType<SMLGetListRes>().Single().valList.Single();
                Assert.Equal(Energy, entry.objName);
                Assert.Equal(77ul, entry.GetImplValueChoice());
            }
            // Stop has closed the port.
            Assert.False(push.PhysicalIO.IsOpen);
            // An event already under way when Stop ran may arrive within 600 ms and must still
            // report IsRunning; after 600 ms more none may come, so the loop has ended.
            Thread.Sleep(600);
            while (events.TryTake(out SMLPushMessageEventArgs late))
                Assert.True(late.IsRunning);
            Thread.Sleep(600);
            Assert.Empty(events);
        }

        #endregion

        #region rules and error paths

        [Fact]
        public void HdlcFrames_ChecksumIsX25LowByteFirst_RRIsReadAsRR()
        {
            // The hex pins each whole frame, flags and check sequence included, so any change to
            // the CRC or its byte order shows here.
            Assert.Equal("7EA009FE03020313842A7E", Convert.ToHexString(new HdlcFrmUI(0x7F, 1, new byte[0]).Bytes.ToArray()));
            Assert.Equal("7EA00920070207938F257E", Convert.ToHexString(new HdlcFrmSNRM(0x10, 3).Bytes.ToArray()));

            // Parsing the bytes of a built RR frame must give an RR again, with RRR.SeqNo 2
            // intact.
            HdlcFrmBase rr = HdlcFrmBase.Create(new HdlcFrmRR(0x01, 3, 2).Bytes.ToArray());
            Assert.IsType<HdlcFrmRR>(rr);
            Assert.Equal(2, ((HdlcFrmRR)rr).RRR.SeqNo);
        }

        [Fact]
        public void ProcessResponse_WrongTransportCrc_Throws()
        {
            var mef = new Mef();
            // A valid V1 transport message around three bytes, with every bit of its last byte
            // flipped so the checksum no longer matches.
            using var fake = new ClientFakeMeter(request =>
            {
                byte[] reply = new SMLTransport().BuildTransferV1Message(new byte[] { 0x76, 0x01, 0x02 });
                reply[reply.Length - 1] ^= 0xFF;
                return reply;
            });
            SMLClientContext ctx = SendOpen(mef, Ethernet(mef.Tracer, fake.Port, 3000));

            // SendOpen already sent the request; ProcessResponse must reject the reply with the
            // resource text as its whole message.
            var ex = Assert.Throws<ApplicationException>(() => mef.Client.ProcessResponse(ctx));
            Assert.Equal(SmlTexts.GetString("SMLTransport_ProcessIncomingDataV1_CRC_Wrong"), ex.Message);
        }

        [Fact]
        public async Task ProcessResponseAsync_NoReply_ReceiveTimeout()
        {
            var mef = new Mef();
            // null makes the fake answer nothing while holding the connection open, so the client
            // waits out its 500 ms.
            using var fake = new ClientFakeMeter(request => null);
            SMLClientContext ctx = SendOpen(mef, Ethernet(mef.Tracer, fake.Port, 500));

            var ex = await Assert.ThrowsAsync<SMLClientException>(() => mef.Client.ProcessResponseAsync(ctx));
            // The exception puts the transport's timeout text after a prefix and ": "; EndsWith
            // leaves the prefix free.
            Assert.EndsWith(": " + SmlTexts.GetString("SMLTransport_ReceiveV1_Timeout"), ex.Message);
        }

        #endregion

        #region helpers

        /// <summary>
        /// The services as the program composes them (MEF exports of DriverTrace and DriverSML).
        /// </summary>
        private sealed class Mef
        {
            /// <summary>
            /// Catalogs over the trace and SML driver assemblies; each property below asks the
            /// container again on every access.
            /// </summary>
            private readonly CompositionContainer _Container = new CompositionContainer(new AggregateCatalog(
                new AssemblyCatalog(typeof(IOTracer).Assembly), new AssemblyCatalog(typeof(SMLClient).Assembly)));

            public IIOTracer Tracer => _Container.GetExportedValue<IIOTracer>();
            public ISMLClientService Client => _Container.GetExportedValue<ISMLClientService>();
            public ISMLXmlService Xml => _Container.GetExportedValue<ISMLXmlService>();

            /// <summary> As CommandService.GetClientContext fills it </summary>
            public SMLClientContext Context(IPhysicalIO io)
            {
                // Empty server id, user name and password, and AbortOnErrorCode 0; tests add
                // RequestFile themselves.
                return new SMLClientContext
                {
                    ClientId = ClientId,
                    ServerId = new byte[0],
                    Username = new byte[0],
                    Password = new byte[0],
                    AbortOnErrorCode = 0,
                    PhysicalIO = io,
                };
            }
        }

        private static IPhysicalIO Ethernet(IIOTracer tracer, int port, int timeout)
        {
            var io = new SMLIOEthernet(tracer);
            // ServerMode false: the driver connects out to the loopback port the meter listens on.
            io.Setup(new SMLIOContextEthernet { Server = "127.0.0.1", Port = port, ReceiveTimeout = timeout, ServerMode = false });
            return io;
        }

        private static IPhysicalIO ComPort(IIOTracer tracer, string path, int timeout)
        {
            var io = new SMLIOComPort(tracer);
            io.Setup(new SMLIOContextComPort { PortName = path, Baudrate = 9600, DataBits = 8, Parity = Parity.None, ReceiveTimeout = timeout });
            return io;
        }

        private static SMLFile File(params object[] items)
        {
            // Wraps each item in its own SMLMessage, in order; no transaction ids are set here.
            return new SMLFile { SmlMessage = items.Select(i => new SMLMessage { Item = i }).ToArray() };
        }

        private static object ValueOf(SMLTree tree)
        {
            // Unwraps the tree's value to its boxed number, so asserts compare against 42u,
            // 123456ul or -5 with the type the meter used.
            return ((SMLProcParValueSmlValue)tree.parameterValue.Item).Item;
        }

        /// <summary>
        /// Encodes and transmits an open and close pair, leaving ProcessResponse or its async form
        /// to the caller.
        /// </summary>
        private static SMLClientContext SendOpen(Mef mef, IPhysicalIO io)
        {
            SMLClientContext ctx = mef.Context(io);
            ctx.RequestFile = File(new SMLPublicOpenReq { clientId = ClientId }, new SMLPublicCloseReq());
            mef.Client.EncodeRequest(ctx);
            mef.Client.TransmitRequest(ctx);
            return ctx;
        }

        /// <summary>
        /// A meter that answers one connection's first bytes with what reply computes (nothing
        /// for null), then holds the connection until the client closes it.
        /// </summary>
        private sealed class ClientFakeMeter : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free loopback port, which Port reads after Start.
            /// </summary>
            private readonly TcpListener _Listener = new TcpListener(IPAddress.Loopback, 0);
            private readonly Task _Task;

            public int Port => ((IPEndPoint)_Listener.LocalEndpoint).Port;

            public ClientFakeMeter(Func<byte[], byte[]> reply)
            {
                _Listener.Start();
                _Task = Task.Run(() =>
                {
                    using TcpClient client = _Listener.AcceptTcpClient();
                    NetworkStream stream = client.GetStream();
                    byte[] buffer = new byte[4096];
                    // reply sees only the bytes of this first Read.
                    int count = stream.Read(buffer, 0, buffer.Length);
                    byte[] answer = reply(buffer.Take(count).ToArray());
                    if (answer != null)
                        stream.Write(answer, 0, answer.Length);
                    // After answering, reads until the client closes or 10 s pass with nothing;
                    // the IOException from that timeout or from a reset ends the task quietly.
                    stream.ReadTimeout = 10000;
                    try
                    {
                        while (stream.Read(buffer, 0, buffer.Length) > 0) { }
                    }
                    catch (System.IO.IOException)
                    {
                    }
                });
            }

            public void Dispose()
            {
                // Stopping the listener also ends an AcceptTcpClient still waiting; Wait gives the
                // task up to 5 s.
                _Listener.Stop();
                _Task.Wait(5000);
            }
        }

        #endregion
    }
}
