/*
 * Tests the Ethernet physical layer over loopback TCP, first as a client connected to a
 * TcpListener the test owns, then as a server that a test-owned TcpClient connects to. The client
 * tests call OpenCommunication before AcceptTcpClient, so the client's connect is what the
 * listener accepts. A tracer writes each exchange into a string list, and the first test checks
 * that list for the sent and received bytes. The server test reserves a free port, starts the
 * server's listening loop, and connects once that loop accepts.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Ralvenor.Fennedor.Drivers.CommonPhyIO;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Context;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Interfaces;
using Xunit;

namespace SMLTerminal17.Tests.Phy
{
    public class EthernetTests
    {
        /// <summary>
        /// Builds a client-mode instance aimed at loopback; the seen list gathers the trace lines
        /// PhyTracer produces.
        /// </summary>
        private static IPhysicalIO CreateClient(int port, int receiveTimeout, List<string> seen)
        {
            // As CommandService builds it for the Ethernet channel.
            IPhysicalIO io = new SMLIOEthernet(PhyTracer.Create(seen));
            io.Setup(new SMLIOContextEthernet() { Server = "127.0.0.1", Port = port, ReceiveTimeout = receiveTimeout, ServerMode = false });
            return io;
        }

        [Fact]
        public void Ethernet_CarriesBytesBothWays_AndOpensAgainAfterClose()
        {
            // Port 0 lets the OS pick a free port, read back from LocalEndpoint when the client is
            // created.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var seen = new List<string>();
                IPhysicalIO io = CreateClient(((IPEndPoint)listener.LocalEndpoint).Port, 2000, seen);
                // One instance serves a whole command list and is closed after every exchange.
                for (int round = 0; round < 2; round++)
                {
                    io.OpenCommunication();
                    using TcpClient peer = listener.AcceptTcpClient();
                    NetworkStream stream = peer.GetStream();
                    // Bounds the peer's reads so a missing request fails the test instead of
                    // hanging it.
                    stream.ReadTimeout = 5000;

                    io.Send(new byte[] { 0x01, 0x02, 0x03 });
                    var request = new byte[3];
                    stream.ReadExactly(request);
                    Assert.Equal(new byte[] { 0x01, 0x02, 0x03 }, request);

                    // The answer arrives in two parts; ReceiveExact waits for all of it.
                    stream.Write(new byte[] { 0x7E, 0xA0 });
                    // The 200 ms delay makes the third byte arrive well after the first two, so
                    // the assert passes only if ReceiveExact keeps reading until all 3 bytes are
                    // in.
                    var rest = new Thread(() => { Thread.Sleep(200); stream.Write(new byte[] { 0x0B }); });
                    rest.Start();
                    Assert.Equal(new byte[] { 0x7E, 0xA0, 0x0B }, io.ReceiveExact(3, 2000, true));
                    // Joining before the round ends keeps the writer thread from touching the
                    // stream after the peer is disposed.
                    rest.Join();

                    io.CloseCommunication();
                    Assert.False(io.IsOpen);
                }
                // Trace lines use "->" for sent and "<-" for received bytes, as space-separated
                // hex.
                Assert.Contains("-> 01 02 03", seen);
                Assert.Contains("<- 7E A0 0B", seen);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void Ethernet_ReceiveExact_GivesEmptyBufferOnTimeout()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                IPhysicalIO io = CreateClient(((IPEndPoint)listener.LocalEndpoint).Port, 2000, new List<string>());
                io.OpenCommunication();
                using TcpClient peer = listener.AcceptTcpClient();

                var watch = Stopwatch.StartNew();
                // No data is ever sent, so after its 300 ms wait the call must return an empty
                // array rather than throw.
                Assert.Empty(io.ReceiveExact(3, 300, false));
                // At least 200 ms must pass, showing the call waited instead of returning at once.
                Assert.InRange(watch.ElapsedMilliseconds, 200, 5000);
                io.Close();
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void EthernetServer_HandsOnAConnectionsData_ClosesIt_AndStopsOnDispose()
        {
            // Binding port 0 and stopping again frees a port number for the server to bind.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            var server = new SMLIOEthernet(PhyTracer.Create(new List<string>()));
            var received = new BlockingCollection<byte[]>();
            // Event payloads go into a blocking queue so the test thread can wait on them with a
            // timeout.
            server.DataReceivedEvent += (s, e) => received.Add(e.Bytes);
            server.InitServer(port);
            server.StartServer();

            // The loop starts listening on its own thread.
            TcpClient peer = null;
            // Connection attempts are retried for up to 5 s; a SocketException means the server is
            // not listening yet.
            Assert.True(SpinWait.SpinUntil(() => { try { peer = new TcpClient("127.0.0.1", port); return true; } catch (SocketException) { return false; } }, 5000));
            using (peer)
            {
                NetworkStream stream = peer.GetStream();
                stream.ReadTimeout = 5000;
                stream.Write(new byte[] { 0x1B, 0x1B, 0x1B });
                Assert.True(received.TryTake(out byte[] data, 5000));
                Assert.Equal(new byte[] { 0x1B, 0x1B, 0x1B }, data);
                // The server closes the connection once its data is handed on.
                Assert.Equal(0, stream.Read(new byte[1]));
            }

            // Disposed while the loop runs: the listener stops and the port is free again.
            server.Dispose();
            // Start succeeds here only if Dispose released the port; otherwise it throws and the
            // test fails.
            var again = new TcpListener(IPAddress.Loopback, port);
            again.Start();
            again.Stop();
        }
    }
}
