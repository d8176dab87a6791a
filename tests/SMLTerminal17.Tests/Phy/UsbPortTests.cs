/*
 * Runs SMLIOUsbPort through DriverFTDI and DriverFTDIWrapper into the native library. That
 * library's one device is tied by the native variable FTD2XX_STANDIN_TTY to one end of a socat pty
 * pair, while a SerialPort peer holds the other end. The device list is read as the application
 * reads it, and the port is named by the listed serial number. The tests cover bytes both ways and
 * timeouts, which devices the list offers, and the error for an unknown serial number.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Ralvenor.Fennedor.Drivers.CommonPhyIO;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Context;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Interfaces;
using Ralvenor.Fennedor.Drivers.FTDI;
using SMLTerminal17.Tests.Helpers;
using Xunit;

namespace SMLTerminal17.Tests.Phy
{
    /// <summary>
    /// SMLIOUsbPort through DriverFTDI and DriverFTDIWrapper into the ftd2xx stand-in
    /// (stubs/ftd2xx, found through LD_LIBRARY_PATH), whose one device talks over a pty. Tests that
    /// set FTD2XX_STANDIN_TTY share this collection, so they never run at the same time.
    /// </summary>
    [Collection("ftd2xx stand-in")]
    public class UsbPortTests
    {
        // The stand-in reads the native environment; Environment.SetEnvironmentVariable does not
        // reach it on Linux.
        [DllImport("libc", EntryPoint = "setenv")]
        private static extern int SetNativeEnv(string name, string value, int overwrite);

        /// <summary>
        /// Clears the variable in the native environment, for the same reason setenv is used above.
        /// </summary>
        [DllImport("libc", EntryPoint = "unsetenv")]
        private static extern int UnsetNativeEnv(string name);

        /// <summary>
        /// Reloads the library and rebuilds the list on every call, then keeps only entries flagged
        /// DeviceAvailable, so an opened device drops out of the result.
        /// </summary>
        private static DriverFTDIWrapper.FTDeviceInfoListItem[] FreeDevices()
        {
            // As AppSysCapability.ComUSBPorts lists them.
            DriverFTDIWrapper.LoadLibrary();
            DriverFTDIWrapper.CreateDeviceInfoList();
            return DriverFTDIWrapper.DeviceInfoList.Where(d => d.Flags == DriverFTDI.DeviceInofListItemFlags.DeviceAvailable).ToArray();
        }

        private static IPhysicalIO CreatePort(string portName, List<string> seen)
        {
            // As CommandService builds it for the USB channel.
            IPhysicalIO io = new SMLIOUsbPort(PhyTracer.Create(seen));
            io.Setup(new SMLIOContextUsbPort() { PortName = portName, Baudrate = 19200, DataBits = 8, Parity = Parity.None, ReceiveTimeout = 2000 });
            return io;
        }

        [Fact]
        public void UsbPort_CarriesBytesBothWays_AndTimesOut()
        {
            using var pty = new PtyPair();
            // Set before the list is read so the library's device talks to PathA; overwrite 1
            // replaces any value an earlier test left.
            SetNativeEnv("FTD2XX_STANDIN_TTY", pty.PathA, 1);
            using var peer = new SerialPort(pty.PathB, 19200, Parity.None, 8, StopBits.One) { ReadTimeout = 5000 };
            peer.Open();
            var seen = new List<string>();
            // The port name is the serial number the device list gives.
            IPhysicalIO io = CreatePort(FreeDevices().Single().SerialNumber, seen);
            io.OpenCommunication();

            io.Send(new byte[] { 0x01, 0x02, 0x03 });
            var request = new byte[3];
            peer.BaseStream.ReadExactly(request);
            Assert.Equal(new byte[] { 0x01, 0x02, 0x03 }, request);

            // One leading zero this time; ReceiveExact still hands back only the three data bytes.
            peer.Write(new byte[] { 0x00, 0x41, 0x42, 0x43 }, 0, 4);
            Assert.Equal(new byte[] { 0x41, 0x42, 0x43 }, io.ReceiveExact(3, 2000, true));

            peer.Write(new byte[] { 0x05, 0x06 }, 0, 2);
            var existing = new List<byte>();
            var watch = Stopwatch.StartNew();
            while (existing.Count < 2 && watch.ElapsedMilliseconds < 5000)
            {
                existing.AddRange(io.ReceiveExisting());
                Thread.Sleep(10);
            }
            Assert.Equal(new byte[] { 0x05, 0x06 }, existing);

            // The leading-0x00 loop ends with the read timeout too.
            watch.Restart();
            Assert.Throws<TimeoutException>(() => io.ReceiveExact(3, 300, true));
            // The lower bound shows the call waited about its 300 ms instead of failing at once;
            // the upper bound catches a hang.
            Assert.InRange(watch.ElapsedMilliseconds, 200, 5000);

            io.CloseCommunication();
            Assert.False(io.IsOpen);
            ((IDisposable)io).Dispose();
            Assert.Contains("-> 01 02 03", seen);
            Assert.Contains("<- 41 42 43", seen);
        }

        [Fact]
        public void DeviceList_ListsTheFreeDevice_AsAppSysCapabilityReadsIt()
        {
            using var pty = new PtyPair();
            // Unset first, whatever an earlier test left, so the list is read with no device bound
            // and must be empty.
            UnsetNativeEnv("FTD2XX_STANDIN_TTY");
            Assert.Empty(FreeDevices());

            SetNativeEnv("FTD2XX_STANDIN_TTY", pty.PathA, 1);
            DriverFTDIWrapper.FTDeviceInfoListItem device = FreeDevices().Single();
            Assert.NotEmpty(device.SerialNumber);

            // A device that is open is not offered.
            IPhysicalIO io = CreatePort(device.SerialNumber, new List<string>());
            io.OpenCommunication();
            // While the port is open the device is not free; after Close it is listed again, so
            // availability follows the open state.
            Assert.Empty(FreeDevices());
            io.Close();
            Assert.Single(FreeDevices());
        }

        [Fact]
        public void UsbPort_Open_ThrowsForAnUnknownSerialNumber()
        {
            using var pty = new PtyPair();
            SetNativeEnv("FTD2XX_STANDIN_TTY", pty.PathA, 1);
            // NOSUCHDEV matches no listed serial number, so opening must fail with an
            // ApplicationException naming FT_OpenEx and leave the port closed.
            IPhysicalIO io = CreatePort("NOSUCHDEV", new List<string>());

            var e = Assert.Throws<ApplicationException>(() => io.OpenCommunication());
            Assert.Contains("FT_OpenEx", e.Message);
            Assert.False(io.IsOpen);
        }
    }
}
