/*
 * Tests the DLT645 firmware update over a pair of linked pseudo-terminals. The client opens end A,
 * and a ClientMeter in dlt645 mode listens on end B and writes the bytes it receives to a file.
 * xUnit builds a new instance for each test, so each test gets its own temporary folder and pty
 * pair. Dispose releases both.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.IO.Ports;
using Ralvenor.Fennedor.Drivers.CommonPhyIO;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Context;
using Ralvenor.Fennedor.Drivers.DLT645.Client;
using Ralvenor.Fennedor.Drivers.DLT645.Interfaces;
using Ralvenor.Fennedor.Drivers.DLT645.Model;
using Ralvenor.Fennedor.Drivers.Trace;
using SMLTerminal17.Tests.Helpers;
using SMLTerminal17.Tests.Sml;
using Xunit;

namespace SMLTerminal17.Tests.Dlt645
{
    public class FirmwareUpdateTests : IDisposable
    {
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), "dlt645-" + Path.GetRandomFileName());
        private readonly PtyPair _Pty = new PtyPair();

        public FirmwareUpdateTests()
        {
            Directory.CreateDirectory(_Dir);
        }

        public void Dispose()
        {
            // The pty is closed before the folder is deleted, so the meter process no longer holds
            // the received file.
            _Pty.Dispose();
            Directory.Delete(_Dir, true);
        }

        /// <summary>
        /// The service as 006 imports it, and a context as CommandService.GetDlt645Context builds it
        /// (Parity.None: a Linux pty can't reopen with even parity).
        /// </summary>
        private static (IDLT645ClientService, DLT645ClientContext) Create(string portName, ComChannelType channel = ComChannelType.Optical)
        {
            var container = new CompositionContainer(new AssemblyCatalog(typeof(DLT645Client).Assembly));
            var tracer = new IOTracer();
            var physicalIO = new SMLIOComPort(tracer);
            physicalIO.Setup(new SMLIOContextComPort() { PortName = portName, Baudrate = 19200, DataBits = 8, Parity = Parity.None, ReceiveTimeout = 1000 });
            var context = new DLT645ClientContext() { ProtSettings = new ProtocolSettings() { ComChannel = channel }, PhysicalIO = physicalIO, Tracer = tracer };
            return (container.GetExportedValue<IDLT645ClientService>(), context);
        }

        private string WriteFile(string name, int size)
        {
            var bytes = new byte[size];
            // Seeding Random with the size makes the content the same on every run for a given
            // size.
            new Random(size).NextBytes(bytes);
            string path = Path.Combine(_Dir, name);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        [Theory]
        [InlineData(ComChannelType.Optical)]
        [InlineData(ComChannelType.RS485)]
        public void RunFirmwareUpdate_BootLoaderReceivesTheFile(ComChannelType channel)
        {
            string firmware = WriteFile("fw.bin", 2600);
            string received = Path.Combine(_Dir, "received.bin");
            // The meter is started before the client connects, and it is disposed only after the
            // file has been compared.
            using (new ClientMeter("dlt645", "--tty", _Pty.PathB, "--out", received))
            {
                var (service, context) = Create(_Pty.PathA, channel);

                service.RunFirmwareUpdate(context, firmware);

                // Success means a byte-for-byte copy arrived; the update call itself returns
                // nothing to check.
                Assert.Equal(File.ReadAllBytes(firmware), File.ReadAllBytes(received));
            }
        }

        [Fact]
        public void RunFirmwareUpdate_RefusesMissingAndOversizedFiles()
        {
            var (service, context) = Create(_Pty.PathA);

            var missing = Assert.Throws<ApplicationException>(() => service.RunFirmwareUpdate(context, Path.Combine(_Dir, "none.bin")));
            // The limit is 0xFE * 1024 = 254 * 1024 = 260096 bytes. One byte more (260097) is
            // refused, and the message names the limit.
            var oversized = Assert.Throws<ApplicationException>(() => service.RunFirmwareUpdate(context, WriteFile("big.bin", 0xFE * 1024 + 1)));

            Assert.StartsWith("File not found", missing.Message);
            Assert.Contains("260096 bytes", oversized.Message);
        }

        [Fact]
        public void RunFirmwareUpdate_ThrowsWhenInitIsNotAnswered()
        {
            // No meter listens on end B, so the init request gets no answer and the receive
            // timeout ends the update.
            var (service, context) = Create(_Pty.PathA);

            var ex = Assert.Throws<ApplicationException>(() => service.RunFirmwareUpdate(context, WriteFile("fw.bin", 100)));

            Assert.StartsWith("Data receiving failed, timeout", ex.Message);
        }
    }
}
