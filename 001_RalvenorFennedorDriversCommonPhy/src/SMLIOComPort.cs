/*
 * Drives a serial port through System.IO.Ports.SerialPort to fulfil the IPhysicalIO contract.
 * Setup builds the port from an SMLIOContextComPort, and OpenCommunication opens it and clears
 * stale input. Send, ReceiveExisting and ReceiveExact then move bytes, and each transfer that
 * carries data is traced as hex through the injected tracer. Each I/O method first calls
 * CheckPort, so use before Setup and OpenCommunication throws an ApplicationException. StartServer
 * switches to event-driven receiving by attaching a DataReceived handler that raises
 * PhysicalDataReceivedEvent.
 */
using System;
using System.IO.Ports;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Context;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Interfaces;
using Ralvenor.Fennedor.Drivers.Trace;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;

namespace Ralvenor.Fennedor.Drivers.CommonPhyIO
{
    public class SMLIOComPort : SMLIOBase, IPhysicalIO, IDisposable
    {
        private SerialPort serialIO;
        private IIOTracer _Tracer;
        private SMLIOContextComPort _Context;
        private bool _IsCloseDeactivated;
        private int _ReceiveTimeout;
        private bool disposedValue = false;
        /// <summary>
        /// Source name written into every trace message from this class.
        /// </summary>
        public static string PhysicalName = "ComPortIO";

        public event EventHandler<SMLIOEventArgs> PhysicalDataReceivedEvent;

        public SMLIOComPort(IIOTracer tracer)
        {
            _Tracer = tracer;

        }

        public IIOTracer Tracer
        {
            get { return _Tracer; }
        }

        protected void OnDataReceived(SMLIOEventArgs e)
        {
            if (PhysicalDataReceivedEvent != null)
                PhysicalDataReceivedEvent(this, e);
        }

        /// <summary>
        /// Copies the context onto a new SerialPort. A null or empty PortName returns early and
        /// keeps any earlier port, timeout and close flag. An earlier port is disposed before it is
        /// replaced, which closes it.
        /// </summary>
        public void Setup(SMLIOContextBase context)
        {
            _Context = context as SMLIOContextComPort;
            if (string.IsNullOrEmpty(_Context.PortName))
                return;

            if (serialIO != null)
                serialIO.Dispose();
            serialIO = new SerialPort
            {
                PortName = _Context.PortName,
                BaudRate = _Context.Baudrate,
                Parity = _Context.Parity,
                DataBits = _Context.DataBits,           // Number of data bits
                ReadTimeout = _Context.ReceiveTimeout,
            };
            _ReceiveTimeout = _Context.ReceiveTimeout;
            _IsCloseDeactivated = _Context.IsCloseDeactivated;
        }

        public int ReceiveTimeout
        {
            get { return _ReceiveTimeout; }
        }

        /// <summary>
        /// Fills a new buffer sized by ReceivedBytesThreshold and raises PhysicalDataReceivedEvent
        /// with it and an empty error text. This handler is attached only between StartServer and
        /// StopServer.
        /// </summary>
        private void SerialIODataReceivedHandler(object sender, SerialDataReceivedEventArgs e)
        {
            SerialPort sp = (SerialPort)sender;
            byte[] buffer = new byte[sp.ReceivedBytesThreshold];
            sp.Read(buffer, 0, buffer.Length);

            OnDataReceived(new SMLIOEventArgs(buffer, ""));
        }

        public bool IsOpen
        {
            get
            {
                return serialIO != null && serialIO.IsOpen;
            }
        }

        public void SetParameter(string name, string value)
        {
           
        }

        public void StopServer()
        {
            serialIO.DataReceived -= SerialIODataReceivedHandler;
        }

        /// <summary>
        /// Needs Setup first because serialIO must exist. Calling it twice attaches the handler
        /// twice, and each arrival is then handled twice.
        /// </summary>
        public void StartServer()
        {
            serialIO.DataReceived += SerialIODataReceivedHandler;
        }

        public void OpenCommunication()
        {
            if (serialIO == null)
                throw new ApplicationException($"No com port instance");

            // The port is opened only when it is closed, so repeated calls do not reopen it. The
            // input buffer is discarded either way, so bytes left from an earlier exchange are not
            // read as the next reply.
            if (!serialIO.IsOpen)
            {
                serialIO.Open();
                CheckPort(true);
            }
            
            serialIO.DiscardInBuffer();
        }

        public void CloseCommunication()
        {
            // With IsCloseDeactivated set, the port stays open between exchanges. Close below
            // ignores the flag and closes.
            if (_IsCloseDeactivated)
                return;
            if (serialIO != null)
                serialIO.Close();
        }

        public void Close()
        {
            if (serialIO != null)
                serialIO.Close();
        }

        /// <summary>
        /// The state argument is not used. The method only requires an open port and clears pending
        /// input.
        /// </summary>
        public void SetBreakeState(bool state)
        {
            CheckPort(true);
            // Clean serial buffer
            serialIO.DiscardInBuffer();
        }

        public void Send(byte[] bytes)
        {
            // Throws before tracing if the port is not open. ReadExisting drops unread input so
            // the following reply is not mixed with old bytes. BaseStream.Flush then pushes the
            // written bytes out.
            CheckPort(true);
            _Tracer.Trace(_Tracer.CreateHexMessage(PhysicalName, bytes, IOTraceData.Directions.Out), IOTraceDataDefinition.Verbose);
            // Die Buffer immer vor dem schreiben löschen
            serialIO.ReadExisting();
            serialIO.Write(bytes, 0, bytes.Length);
            serialIO.BaseStream.Flush();
        }

        public string ReceiveErrorMessage { get; private set; }

        public byte[] ReceiveExisting()
        {
            CheckPort(true);
            // BytesToRead sizes the buffer, so nothing waits. With no input, an empty array comes
            // back and nothing is traced.
            byte[] buffer = new byte[serialIO.BytesToRead];
            if (buffer.Length != 0)
            {
                serialIO.Read(buffer, 0, buffer.Length);
                _Tracer.Trace(_Tracer.CreateHexMessage(PhysicalName, buffer, IOTraceData.Directions.In), IOTraceDataDefinition.Verbose);
            }

            return buffer;
        }

        public byte[] ReceiveExact(int bytesToRead, int timeout, bool discardLeadingNullBytes)
        {
            CheckPort(true);
            byte[] buffer = new byte[bytesToRead];
            try
            {
                // The timeout stays on the port for later reads. SerialPort applies it to each
                // ReadByte call, not to the whole message. For example, 10 bytes with timeout 500
                // can take up to about 5000 ms without failing.
                serialIO.ReadTimeout = timeout;
                if (discardLeadingNullBytes)
                {
                    // Zero bytes before the first non-zero byte are skipped, and each one waits
                    // with its own timeout. That first non-zero byte and the following
                    // bytesToRead-1 bytes, zeros included, fill the buffer. Example: input 00 00
                    // 7E 01 with bytesToRead 2 gives 7E 01.
                    byte firstbyte = (byte)serialIO.ReadByte();
                    while (firstbyte == 0x00)
                    {
                        firstbyte = (byte)serialIO.ReadByte();
                    }
                    buffer[0] = firstbyte;
                    for (int i = 1; i < buffer.Length; i++)
                    {
                        buffer[i] = (byte)serialIO.ReadByte();
                    }
                }
                else
                {
                    for (int i = 0; i < buffer.Length; i++)
                    {
                        buffer[i] = (byte)serialIO.ReadByte();
                    }
                }

                if (buffer.Length != 0)
                {
                    _Tracer.Trace(_Tracer.CreateHexMessage(PhysicalName, buffer, IOTraceData.Directions.In), IOTraceDataDefinition.Verbose);
                }
            }

            catch (TimeoutException)
            {
                // A TimeoutException from any ReadByte propagates unchanged. The bytes read so far
                // are dropped without being traced.
                throw;
            }
            

            return buffer;
        }
        /// <summary>
        /// Send drops pending input first, so ReceiveExact reads only bytes that arrive after the
        /// request.
        /// </summary>
        public byte[] SendReceiveExact(byte[] bytes, int bytesToRead, int timeout, bool discardLeadingNullBytes)
        {
            Send(bytes);
            return ReceiveExact(bytesToRead, timeout, discardLeadingNullBytes);
        }

        /// <summary>
        /// Returns false instead of throwing when throwException is false. Every call in this class
        /// passes true.
        /// </summary>
        private bool CheckPort(bool throwException)
        {
            if (serialIO == null || !serialIO.IsOpen)
            {
                if (throwException)
                    throw new ApplicationException($"No com port instance or not opened");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears both directions. Any exception, for example from a port that was never set up, is
        /// swallowed, so Flush does not throw.
        /// </summary>
        public void Flush()
        {
            try
            {
                serialIO.DiscardInBuffer();
                serialIO.DiscardOutBuffer();
            }

            catch (Exception)
            {
            }
        }


        #region IDisposable Support

        // This code added to correctly implement the disposable pattern.
        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes every Dispose call after the first do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {                   
                    if (serialIO != null)
                        serialIO.Dispose();
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion IDisposable Support
    }
}
