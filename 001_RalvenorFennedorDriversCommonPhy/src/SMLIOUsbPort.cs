/*
 * Implements IPhysicalIO over a DriverFTDI object opened by port name, following the same steps as
 * the serial port class. Setup builds the driver object from an SMLIOContextUsbPort, and
 * OpenCommunication opens it and purges received data. Send, ReceiveExisting and ReceiveExact then
 * move bytes through it, and each transfer that carries data is traced as hex. Each I/O method
 * calls CheckPort first, which throws an ApplicationException when the driver is missing or not
 * open.
 */
using System;
using System.IO.Ports;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Context;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Interfaces;
using Ralvenor.Fennedor.Drivers.FTDI;
using Ralvenor.Fennedor.Drivers.Trace;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;

namespace Ralvenor.Fennedor.Drivers.CommonPhyIO
{
    public class SMLIOUsbPort : SMLIOBase, IPhysicalIO, IDisposable
    {
        private DriverFTDI serialIO;
        private IIOTracer _Tracer;
        private SMLIOContextUsbPort _Context;
        private bool _IsCloseDeactivated;
        private int _ReceiveTimeout;
        private bool disposedValue = false;
        /// <summary>
        /// Source name written into every trace message from this class.
        /// </summary>
        public static string PhysicalName = "USBPortIO";

        public event EventHandler<SMLIOEventArgs> PhysicalDataReceivedEvent;

        public SMLIOUsbPort(IIOTracer tracer)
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
        /// A null or empty PortName returns early and keeps the earlier driver and settings. An
        /// earlier driver is closed only if it is open, and then it is replaced.
        /// </summary>
        public void Setup(SMLIOContextBase context)
        {
            _Context = context as SMLIOContextUsbPort;
            if (string.IsNullOrEmpty(_Context.PortName))
                return;

            if (serialIO != null && serialIO.IsOpen)
                serialIO.Close(false);
            serialIO = new DriverFTDI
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

        public void OpenCommunication()
        {
            if (serialIO == null)
                throw new ApplicationException($"No com port instance");

            // The device is opened only when it is closed, so repeated calls do not reopen it. The
            // RX purge runs every time, so data from an earlier exchange is not taken as the next
            // reply.
            if (!serialIO.IsOpen)
            {
                serialIO.Open();
                CheckPort(true);
            }

            serialIO.Purge(DriverFTDI.FTPurgeFlags.FT_PURGE_RX);
        }

        public void CloseCommunication()
        {
            // With IsCloseDeactivated set, the device stays open between exchanges. Close below
            // ignores the flag.
            if (_IsCloseDeactivated)
                return;
            if (serialIO != null)
                serialIO.Close(false);
        }

        public void Close()
        {
            if (serialIO != null)
                serialIO.Close(false);
        }

        /// <summary>
        /// The state argument is not used. The method only requires an open device and purges
        /// received data.
        /// </summary>
        public void SetBreakeState(bool state)
        {
            CheckPort(true);
            // Clean serial buffer
            serialIO.Purge(DriverFTDI.FTPurgeFlags.FT_PURGE_RX);
        }

        public void Send(byte[] bytes)
        {
            CheckPort(true);
            _Tracer.Trace(_Tracer.CreateHexMessage(PhysicalName, bytes, IOTraceData.Directions.Out), IOTraceDataDefinition.Verbose);
            // Die Buffer immer vor dem schreiben löschen
            serialIO.ReadExisting();
            serialIO.Write(bytes);

        }

        public string ReceiveErrorMessage { get; private set; }

        public byte[] ReceiveExisting()
        {
            CheckPort(true);
            // The driver hands back whatever it holds as an array. An empty array is returned
            // without a trace.
            byte[] buffer = serialIO.ReadExisting();
            if (buffer.Length != 0)
            {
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
                // The timeout is set on the property and through SetTimeouts, which keeps the
                // current write timeout. It stays in force for later reads.
                serialIO.ReadTimeout = timeout;
                serialIO.SetTimeouts( timeout, serialIO.WriteTimeout);
                if (discardLeadingNullBytes)
                {
                    // Leading zero bytes are skipped before the buffer is filled. Example: input
                    // 00 00 7E 01 with bytesToRead 2 yields 7E 01. Zeros after the first non-zero
                    // byte are kept.
                    byte firstbyte = serialIO.ReadByte();
                    while (firstbyte == 0x00)
                    {
                        firstbyte = serialIO.ReadByte();
                    }
                    buffer[0] = firstbyte;
                    for (int i = 1; i < buffer.Length; i++)
                    {

                        buffer[i] = serialIO.ReadByte();
                    }
                }
                else
                {
                    for (int i = 0; i < buffer.Length; i++)
                    {
                        buffer[i] = serialIO.ReadByte();
                    }
                }

                if (buffer.Length != 0)
                {
                    _Tracer.Trace(_Tracer.CreateHexMessage(PhysicalName, buffer, IOTraceData.Directions.In), IOTraceDataDefinition.Verbose);
                }
            }

            catch (TimeoutException)
            {
                // A TimeoutException propagates unchanged, and the partial data is dropped without
                // being traced.
                throw;
            }


            return buffer;
        }
        /// <summary>
        /// Send drains old input first, then ReceiveExact waits for exactly bytesToRead bytes.
        /// </summary>
        public byte[] SendReceiveExact(byte[] bytes, int bytesToRead, int timeout, bool discardLeadingNullBytes)
        {
            Send(bytes);
            return ReceiveExact(bytesToRead, timeout, discardLeadingNullBytes);
        }

        /// <summary>
        /// Every caller passes true, so a missing or closed device always surfaces as an
        /// ApplicationException.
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
        /// Calls Purge without flags and swallows any exception, including one from a driver that
        /// was never set up.
        /// </summary>
        public void Flush()
        {
            try
            {
                serialIO.Purge();
            }

            catch (Exception)
            {
            }
        }


        #region IDisposable Support

        // This code added to correctly implement the disposable pattern.
        protected virtual void Dispose(bool disposing)
        {
            // Disposing only closes the driver. disposedValue makes every later call do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (serialIO != null)
                        serialIO.Close(false);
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
