// Stand-in for the electricity meter that SMLTerminal17 talks to: the meter's line. A loopback TCP
// port (one connection per exchange, as SMLIOEthernet connects per request) or a tty path (the
// other end of a socat pty pair that SMLIOComPort opens). Any mode serves on it.

#region Using Directives

using System;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Threading;

#endregion

namespace MeterStandIn
{
    /// <summary>
    /// One open line: reads whatever arrived within a short wait, writes whole frames.
    /// </summary>
    public abstract class Line : IDisposable
    {
        /// <summary>
        /// How long Read waits for the first byte.
        /// </summary>
        public const int ReadWaitMs = 50;

        /// <summary>
        /// False once the other side has gone (TCP); a tty stays open.
        /// </summary>
        public abstract bool IsOpen { get; }

        /// <summary>
        /// The bytes that arrived within ReadWaitMs; empty if none.
        /// </summary>
        public abstract byte[] Read();

        public abstract void Write(byte[] bytes);

        public abstract void Dispose();
    }

    /// <summary>
    /// One accepted TCP connection.
    /// </summary>
    public class SocketLine : Line
    {
        private readonly TcpClient _Client;
        private bool _IsOpen = true;

        public SocketLine(TcpClient client)
        {
            _Client = client;
            _Client.NoDelay = true;
        }

        public override bool IsOpen
        {
            get { return _IsOpen; }
        }

        public override byte[] Read()
        {
            Socket socket = _Client.Client;
            if (!socket.Poll(ReadWaitMs * 1000, SelectMode.SelectRead))
                return new byte[0];
            // Readable with nothing to read means the peer closed the connection.
            if (socket.Available == 0)
            {
                _IsOpen = false;
                return new byte[0];
            }
            byte[] buffer = new byte[socket.Available];
            int count = socket.Receive(buffer);
            Array.Resize(ref buffer, count);
            return buffer;
        }

        public override void Write(byte[] bytes)
        {
            _Client.GetStream().Write(bytes, 0, bytes.Length);
        }

        public override void Dispose()
        {
            _Client.Dispose();
        }
    }

    /// <summary>
    /// A tty (serial port or pty), 9600 8N1.
    /// </summary>
    public class SerialLine : Line
    {
        private readonly SerialPort _Port;

        public SerialLine(string path)
        {
            _Port = new SerialPort(path, 9600, Parity.None, 8, StopBits.One) { ReadTimeout = ReadWaitMs };
            _Port.Open();
        }

        public override bool IsOpen
        {
            get { return _Port.IsOpen; }
        }

        public override byte[] Read()
        {
            int first;
            try
            {
                first = _Port.ReadByte();
            }
            catch (TimeoutException)
            {
                return new byte[0];
            }
            byte[] buffer = new byte[1 + _Port.BytesToRead];
            buffer[0] = (byte)first;
            int count = 1;
            while (count < buffer.Length)
            {
                count += _Port.Read(buffer, count, buffer.Length - count);
            }
            return buffer;
        }

        public override void Write(byte[] bytes)
        {
            _Port.Write(bytes, 0, bytes.Length);
            _Port.BaseStream.Flush();
        }

        public override void Dispose()
        {
            _Port.Dispose();
        }
    }

    /// <summary>
    /// Opens the line the options name and hands it to a mode's serve method: a tty once, a TCP
    /// port once per accepted connection, one connection at a time.
    /// </summary>
    public static class LineHost
    {
        public static void Run(Options options, Action<Line, CancellationToken> serve, TextWriter log, CancellationToken token)
        {
            string tty = options.Get("tty");
            string tcp = options.Get("tcp");
            if (tty != null)
            {
                using (var line = new SerialLine(tty))
                {
                    log.WriteLine("listening on " + tty);
                    serve(line, token);
                }
            }
            else if (tcp != null)
            {
                var listener = new TcpListener(IPAddress.Loopback, options.GetInt("tcp"));
                listener.Start();
                try
                {
                    log.WriteLine("listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
                    while (!token.IsCancellationRequested)
                    {
                        TcpClient client;
                        try
                        {
                            client = listener.AcceptTcpClientAsync(token).AsTask().GetAwaiter().GetResult();
                        }
                        catch (OperationCanceledException)
                        {
                            break;
                        }
                        using (var line = new SocketLine(client))
                        {
                            try
                            {
                                serve(line, token);
                            }
                            catch (Exception ex) when (ex is IOException || ex is SocketException)
                            {
                                // The client went away mid-exchange; wait for the next one.
                                log.WriteLine("connection lost: " + ex.Message);
                            }
                        }
                    }
                }
                finally
                {
                    listener.Stop();
                }
            }
            else
            {
                throw new ArgumentException("no line given: --tcp PORT or --tty PATH");
            }
        }
    }
}
