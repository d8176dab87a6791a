/*
 * Implements IPhysicalIO over TCP, either as a client or as a small polling server. In client
 * mode, Setup parses the server address and creates a TcpClient, and OpenCommunication connects
 * and opens the NetworkStream. Send, ReceiveExisting and ReceiveExact then use that stream and
 * trace the bytes. In server mode, InitServer creates a listener on the loopback address, and
 * StartServer runs a background task that accepts a connection, reads its data through
 * ReceiveExisting and raises DataReceivedEvent. ClientTcp and ClientTcpStream are shared by both
 * paths and by the server task, and the I/O methods check them through CheckConnection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Context;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Interfaces;
using Ralvenor.Fennedor.Drivers.Trace;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;

namespace Ralvenor.Fennedor.Drivers.CommonPhyIO
{
    public class SMLIOEthernet : SMLIOBase, IPhysicalIO, IDisposable
    {
        /// <summary>
        /// Collects exception messages from a stopped server task. GetPortError returns this text
        /// and clears it.
        /// </summary>
        private string _ErrorMessage;
        private IIOTracer _Tracer;
        private SMLIOContextEthernet _Context;
        private int _ReceiveTimeout;
        private static object _LockObject = new object();
        /// <summary>
        /// Source name written into every trace message from this class.
        /// </summary>
        public static string SourceName = "EthernetIO";
        // TCP-Server
        public TcpListener ServerTcp { get; private set; }
        // TCP-Client (Server: is assigned if pending (active) connection is accepted
        public TcpClient ClientTcp { get; private set; }
        // TCP-Client related information
        public IPEndPoint RemoteEndPoint { get; private set; }
        public IPEndPoint ClientTcpEndPoint { get; private set; }
        /// <summary>
        /// Null until a connection is opened or accepted. It is reset to null on close, after a
        /// failed write and after each served connection.
        /// </summary>
        public NetworkStream ClientTcpStream { get; private set; }
        // Defines if running in server mode or in client mode
        public bool ServerMode { get; set; }
        // Server cancel task fields
        private CancellationTokenSource serverCancellationSource;
        /// <summary>
        /// Copy of serverCancellationSource's token, read by the server loop to notice StopServer.
        /// </summary>
        private CancellationToken serverCancellationToken;
        private Task serverTask;


        public event EventHandler<SMLIOEventArgs> DataReceivedEvent;

        public SMLIOEthernet(IIOTracer tracer)
        {
            _Tracer = tracer;
            ServerMode = false;
        }

        public IIOTracer Tracer
        {
            get { return _Tracer; }
        }

        protected void OnDataReceived(SMLIOEventArgs e)
        {
            if (DataReceivedEvent != null)
                DataReceivedEvent(this, e);
        }

        /// <summary>
        /// In client mode, Server must be a literal IP address because IPAddress.Parse throws
        /// otherwise, and any existing client is closed and replaced. In server mode nothing is
        /// created here; InitServer and StartServer must be called for the listener to run. The
        /// receive timeout is copied in both cases.
        /// </summary>
        public void Setup(SMLIOContextBase context)
        {
            _Context = context as SMLIOContextEthernet;
            if (!_Context.ServerMode)
            {
                var remoteIPAddress = IPAddress.Parse(_Context.Server);
                InitClient(remoteIPAddress, _Context.Port);
            }
            _ReceiveTimeout = _Context.ReceiveTimeout;
        }

        public int ReceiveTimeout
        {
            get { return _ReceiveTimeout; }
        }

        /// <summary>
        /// True only with a connected client and an open stream. It never throws.
        /// </summary>
        public bool IsOpen
        {
            get { return CheckConnection(false); }
        }

        public void SetParameter(string name, string value)
        {
        }

        public void InitServer(int port)
        {
            // Constructs the listener interface
            IPAddress hostAddress = IPAddress.Parse("127.0.0.1");
            ServerTcp = new TcpListener(hostAddress, port);
            ServerMode = true;

        }

        /// <summary>
        /// Cancels the server loop and waits for it to end. The loop ends by throwing on the token,
        /// so Wait reports an AggregateException, and its messages are stored for GetPortError.
        /// Without a running server this does nothing.
        /// </summary>
        public void StopServer()
        {
            if (serverCancellationSource != null)
            {
                serverCancellationSource.Cancel();
                try
                {
                    serverTask.Wait();
                }
                catch (AggregateException e)
                {
                    StringBuilder sbuilder = new StringBuilder();
                    foreach (Exception e1 in e.InnerExceptions)
                    {
                        sbuilder.AppendFormat("{0}\n", e1.Message);
                    }
                    _ErrorMessage = sbuilder.ToString();
                }

                serverCancellationSource = null;
                serverTask = null;
            }
        }

        /// <summary>
        /// Runs a polling loop every 30 ms: accept one client, wait until it sends data, raise
        /// DataReceivedEvent once, then close the client and wait for the next.
        /// </summary>
        public void StartServer()
        {
            serverCancellationSource = new CancellationTokenSource();
            serverCancellationToken = serverCancellationSource.Token;

            // Passing the token to StartNew also keeps the task from starting if it is cancelled
            // first.
            serverTask = Task.Factory.StartNew(() =>
            {
                // ServerTcp is created by InitServer, so StartServer needs InitServer to run
                // first.
                ServerTcp.Start();

                _Tracer.Trace( _Tracer.CreateMessage(SourceName, $"TCP server running", IOTraceData.Directions.None));
                // Accept incoming connections
                while (true)
                {
                    // Only one connection is served at a time. Further connections stay pending
                    // until the current client has sent data and been closed, so a client that
                    // never sends holds the slot.
                    if (ClientTcp == null)
                    {
                        // Pending is checked first so AcceptTcpClient never blocks, and the
                        // cancellation check below keeps running every cycle.
                        if (ServerTcp.Pending())
                        {
                            ClientTcp = ServerTcp.AcceptTcpClient();
                            ClientTcpStream = ClientTcp.GetStream();
                        }
                    }
                    else
                    {
                        // Data available, raise the received data event
                        if (ClientTcpStream.DataAvailable)
                        {
                            // A read failure is still reported: the event then carries an empty
                            // byte array and the exception message.
                            string errorMsg = "";
                            byte[] data = new byte[0];
                            try
                            {
                                // Read bytes and raise Received-Event
                                data = ReceiveExisting();
                            }
                            catch ( Exception ex)
                            {
                                errorMsg = ex.Message;
                            }
                            OnDataReceived(new SMLIOEventArgs(data, errorMsg));
                            // Only one burst of data is handled per connection, which is then
                            // closed.
                            ClientTcpStream.Close();
                            ClientTcp.Close();
                            ClientTcpStream = null;
                            ClientTcp = null;
                        }
                    }
                    
                    // Checked once per cycle, so a stop takes effect within about one 30 ms sleep
                    // plus the current step. The client and the listener are closed before the
                    // throw, and ThrowIfCancellationRequested ends the task as cancelled for
                    // StopServer's Wait.
                    if (serverCancellationToken.IsCancellationRequested)
                    {
                        if (ClientTcpStream != null)
                            ClientTcpStream.Close();
                        if (ClientTcp != null)
                            ClientTcp.Close();
                        ClientTcpStream = null;
                        ClientTcp = null;
                        ServerTcp.Stop();
                        serverCancellationToken.ThrowIfCancellationRequested();
                    }

                    Thread.Sleep(30);
                }
            }, serverCancellationToken
            );
        }

        /// <summary>
        /// Closes any previous client and creates an unconnected TcpClient. The actual connection
        /// is made later in OpenCommunication.
        /// </summary>
        protected void InitClient(IPAddress remoteIpAddress, int port)
        {
            if (ClientTcp != null)
                ClientTcp.Close();
            ClientTcp = new TcpClient();
            RemoteEndPoint = new IPEndPoint(remoteIpAddress, port);
            ServerMode = false;
        }

        /// <summary>
        /// Requires a non-null client that reports Connected, plus a non-null stream. With
        /// throwException false, it only returns the result.
        /// </summary>
        private bool CheckConnection(bool throwException)
        {
            if (ClientTcp == null || ! ClientTcp.Connected || ClientTcpStream == null)
            {
                if( throwException )
                   throw new ApplicationException("No tcp client instance or not connected");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Connect blocks until the connection succeeds or fails. The stream read timeout comes
        /// from the context here, but ReceiveExact overwrites it. When ClientTcp is null, as after
        /// a failed write, this throws until Setup creates a new client.
        /// </summary>
        public void OpenCommunication()
        {
            if (ClientTcp == null)
                throw new ApplicationException("No tcp client instance");

            if (!ClientTcp.Connected)
            {
                ClientTcp.Connect(RemoteEndPoint);
                ClientTcpStream = ClientTcp.GetStream();
                ClientTcpStream.ReadTimeout = _Context.ReceiveTimeout;
                CheckConnection(true);
                _Tracer.Trace( _Tracer.CreateMessage(SourceName, $"TCP client connected", IOTraceData.Directions.None));
            }
            else
                _Tracer.Trace(_Tracer.CreateMessage(SourceName, $"TCP client already connected", IOTraceData.Directions.None));
        }

        public void CloseCommunication()
        {
            Close();
        }

        /// <summary>
        /// In server mode this only stops the listener loop. In client mode the TcpClient is closed
        /// and replaced by a new one, so OpenCommunication can connect again.
        /// </summary>
        public void Close()
        {
            if (ServerMode)
            {
                StopServer();
                _Tracer.Trace(_Tracer.CreateMessage(SourceName, $"TCP server stopped", IOTraceData.Directions.None));
                return;
            }

            if (ClientTcpStream != null)
                ClientTcpStream.Close();
            if (ClientTcp != null)
                ClientTcp.Close();
            // RemoteEndPoint is kept, so OpenCommunication reconnects to the same address with the
            // fresh client.
            if (ClientTcp != null)
                ClientTcp = new TcpClient();
            ClientTcpStream = null;
            _Tracer.Trace(_Tracer.CreateMessage(SourceName, $"TCP client closed", IOTraceData.Directions.None));

        }

        /// <summary>
        /// Empty; the interface call is accepted and has no effect here.
        /// </summary>
        public void SetBreakeState(bool state)
        {
        }

        public byte[] TestBytesToReveive { get; set; }
        
        /// <summary>
        /// Drains what the stream already holds without waiting for more. Each read takes at most
        /// 32767 bytes (Int16.MaxValue), and the loop stops once DataAvailable is false. Example:
        /// 40000 waiting bytes need at least two reads and come back as one 40000-byte array. Bytes
        /// arriving after the loop ends are left for the next call.
        /// </summary>
        public byte[] ReceiveExisting()
        {
            CheckConnection(true);

            List<byte> receivedBytes = new List<byte>();

            byte[] data = new byte[Int16.MaxValue];
            int numberOfBytesRead = 0;
            while (ClientTcpStream.DataAvailable)
            {
                {
                    numberOfBytesRead = ClientTcpStream.Read(data, 0, data.Length);
                    TicksLastReadMS = GetTicksMs();

                    for (var i = 0; i < numberOfBytesRead; i++)
                        receivedBytes.Add(data[i]);
                }
            }

            // TicksLastReadMS is updated even when nothing was read.
            TicksLastReadMS = GetTicksMs();
            var trBytes = receivedBytes.ToArray();
            if (trBytes.Length != 0)
            {
                _Tracer.Trace(_Tracer.CreateHexMessage(SourceName, trBytes, IOTraceData.Directions.In), IOTraceDataDefinition.Verbose);
            }

            return trBytes;
        }

        /// <summary>
        /// Reads until bytesToRead bytes have arrived; a read timeout gives back an empty buffer.
        /// discardLeadingNullBytes is not used here.
        /// </summary>
        public byte[] ReceiveExact(int bytesToRead, int timeout, bool discardLeadingNullBytes)
        {
            CheckConnection(true);

            byte[] buffer = new byte[bytesToRead];
            // Setze den Timeoutwert auf den entsprechenden Wert
            try
            {
                {
                 
                    // The timeout stays on the stream for later reads. It applies to each
                    // underlying Read, so ReadExactly can wait longer than timeout in total when
                    // data arrives in pieces. If the peer closes early, ReadExactly throws
                    // EndOfStreamException, which is not caught here.
                    ClientTcpStream.ReadTimeout = timeout;
                    ClientTcpStream.ReadExactly(buffer, 0, buffer.Length);
                    TicksLastReadMS = GetTicksMs();
                }
            }

            catch (System.IO.IOException e) when (e.InnerException is SocketException { SocketErrorCode: SocketError.TimedOut })
            {
                // Give back an empty buffer to check it all
                buffer = new byte[0];
            }

            // Unlike ReceiveExisting, this traces even the empty buffer of a timeout, so a timeout
            // appears as an empty incoming entry.
            _Tracer.Trace( _Tracer.CreateHexMessage(SourceName, buffer, IOTraceData.Directions.In), IOTraceDataDefinition.Verbose);
            return buffer;
        }

        /// <summary>
        /// Millisecond stamps from GetTicksMs, comparable only with other GetTicksMs values.
        /// </summary>
        public long TicksLastWriteMS { get; set; }
        public long TicksLastReadMS { get; set; }

        /// <summary>
        /// ReceiveExisting first drains and traces unread input, so a later ReceiveExact sees only
        /// the reply. A failed write is swallowed and sets ClientTcpStream and ClientTcp to null.
        /// IsOpen then turns false, and the next I/O call throws from CheckConnection.
        /// </summary>
        public void Send(byte[] bytes)
        {
            CheckConnection(true);
            ReceiveExisting();
            _Tracer.Trace(_Tracer.CreateHexMessage(SourceName, bytes, IOTraceData.Directions.Out), IOTraceDataDefinition.Verbose);
            TicksLastWriteMS = GetTicksMs();
            try
            {
                ClientTcpStream.Write(bytes, 0, bytes.Length);
            }
            catch {
                ClientTcpStream = null;
                ClientTcp = null;
            }
        }

        public byte[] SendReceiveExact(byte[] bytes, int bytesToRead, int timeout, bool discardLeadingNullBytes)
        {
            Send(bytes);
            return ReceiveExact(bytesToRead, timeout, discardLeadingNullBytes);
        }

        /// <summary>
        /// Returns the stored server error text once and then clears it. The result is null if no
        /// error was ever stored.
        /// </summary>
        public string GetPortError()
        {
            string retVal = _ErrorMessage;
            _ErrorMessage = "";
            return retVal;
        }

        /// <summary>
        /// Empty; Send and ReceiveExisting do their own draining.
        /// </summary>
        public void Flush()
        {
        }

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // StopServer runs first so the server task has stopped using the client and
                    // stream before they are disposed.
                    StopServer();
                    if (ClientTcpStream != null)
                        ClientTcpStream.Dispose();
                    if( ClientTcp != null )
                        ClientTcp.Dispose();
                    if (serverCancellationSource != null)
                        serverCancellationSource.Dispose();
                    if (serverTask != null)
                        serverTask.Dispose();
                 }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Ändern Sie diesen Code nicht. Fügen Sie Bereinigungscode in Dispose(bool disposing) weiter oben ein.
            Dispose(true);
        }
        #endregion
    }
}
