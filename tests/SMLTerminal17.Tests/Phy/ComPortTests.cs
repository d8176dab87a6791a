/*
 * Runs SMLIOComPort over a socat pty pair, with the port under test on one end and a plain
 * SerialPort peer on the other. One test covers sending, ReceiveExact dropping leading zero bytes,
 * polling ReceiveExisting, closing and the traced lines. The other checks that ReceiveExact times
 * out when the peer stays silent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;
using Ralvenor.Fennedor.Drivers.CommonPhyIO;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Context;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Interfaces;
using SMLTerminal17.Tests.Helpers;
using Xunit;

namespace SMLTerminal17.Tests.Phy
{
    public class ComPortTests
    {
        /// <summary>
        /// The tracer the port is built with fills seen, so the first test can check what was
        /// logged.
        /// </summary>
        private static IPhysicalIO CreatePort(string portName, List<string> seen)
        {
            // As CommandService builds it for the COM channel.
            IPhysicalIO io = new SMLIOComPort(PhyTracer.Create(seen));
            io.Setup(new SMLIOContextComPort() { PortName = portName, Baudrate = 19200, DataBits = 8, Parity = Parity.None, ReceiveTimeout = 2000 });
            return io;
        }

        /// <summary>
        /// The 5 s ReadTimeout bounds the peer's blocking reads if the port under test never
        /// writes.
        /// </summary>
        private static SerialPort OpenPeer(string portName)
        {
            var peer = new SerialPort(portName, 19200, Parity.None, 8, StopBits.One) { ReadTimeout = 5000 };
            peer.Open();
            return peer;
        }

        [Fact]
        public void ComPort_CarriesBytesBothWays()
        {
            using var pty = new PtyPair();
            using SerialPort peer = OpenPeer(pty.PathB);
            var seen = new List<string>();
            IPhysicalIO io = CreatePort(pty.PathA, seen);
            io.OpenCommunication();

            io.Send(new byte[] { 0x01, 0x02, 0x03 });
            var request = new byte[3];
            peer.BaseStream.ReadExactly(request);
            Assert.Equal(new byte[] { 0x01, 0x02, 0x03 }, request);

            // Leading 0x00 bytes are skipped and not counted.
            peer.Write(new byte[] { 0x00, 0x00, 0x41, 0x42, 0x43 }, 0, 5);
            // Five bytes go out and the two zeros are dropped, so the three requested bytes are 41
            // 42 43, and only they are traced.
            Assert.Equal(new byte[] { 0x41, 0x42, 0x43 }, io.ReceiveExact(3, 2000, true));

            peer.Write(new byte[] { 0x05, 0x06 }, 0, 2);
            var existing = new List<byte>();
            var watch = Stopwatch.StartNew();
            // ReceiveExisting returns only what is buffered, possibly nothing, so it is polled
            // every 10 ms for up to 5 s until both bytes are in.
            while (existing.Count < 2 && watch.ElapsedMilliseconds < 5000)
            {
                existing.AddRange(io.ReceiveExisting());
                Thread.Sleep(10);
            }
            Assert.Equal(new byte[] { 0x05, 0x06 }, existing);

            io.CloseCommunication();
            Assert.False(io.IsOpen);
            Assert.Contains("-> 01 02 03", seen);
            Assert.Contains("<- 41 42 43", seen);
        }

        [Fact]
        public void ComPort_ReceiveExact_ThrowsTimeoutWhenNothingArrives()
        {
            using var pty = new PtyPair();
            using SerialPort peer = OpenPeer(pty.PathB);
            IPhysicalIO io = CreatePort(pty.PathA, new List<string>());
            io.OpenCommunication();

            // The peer writes nothing, so waiting 300 ms for one byte has to end in
            // TimeoutException.
            Assert.Throws<TimeoutException>(() => io.ReceiveExact(1, 300, false));
            io.Close();
        }
    }
}
