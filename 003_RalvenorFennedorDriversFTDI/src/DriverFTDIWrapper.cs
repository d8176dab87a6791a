/*
 * Exposes FTDI's D2XX driver as static .NET calls that take and return device handles as IntPtr.
 * Each public method forwards to one native function and passes its status through check, so any
 * code other than FT_OK becomes an ApplicationException naming that function. The load methods
 * keep the library handle in _LibraryHandle, and TryLoadLibrary also scans the devices at once.
 * CreateDeviceInfoList walks the driver's raw node array by fixed offsets and replaces the shared
 * DeviceInfoList as a whole. A handle from OpenEx is what every later setting, read or write call,
 * and Close, expects.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace Ralvenor.Fennedor.Drivers.FTDI
{
    /// <summary>
    /// Static P/Invoke wrapper over FTDI's D2XX library (ftd2xx.dll on Windows, libftd2xx.so on
    /// Linux). The library is loaded at run time; every call throws when the driver returns a
    /// status other than FT_OK.
    /// </summary>
    public static class DriverFTDIWrapper
    {
        //-----------------------------------------------
        #region types
        //-----------------------------------------------
        /// <summary>
        /// One entry of the driver's device information list.
        /// </summary>
        public class FTDeviceInfoListItem
        {
            /// <summary>
            /// Cast straight from the node's first 32-bit word, so flag bits the enum does not name
            /// are kept.
            /// </summary>
            public DriverFTDI.DeviceInofListItemFlags Flags;
            public uint DeviceType;
            public uint ID;
            /// <summary>
            /// Only the list scan fills this; GetDeviceInfo leaves it at 0.
            /// </summary>
            public uint LocId;
            public String SerialNumber;
            public String Description;
            /// <summary>
            /// The value the driver stored in the node, copied as it is; GetDeviceInfo sets it to
            /// the handle it was given.
            /// </summary>
            public IntPtr Handle;
        }
        #endregion

        #region variable
        /// <summary>
        /// Used both by the DllImport declarations and by NativeLibrary.Load/TryLoad; the runtime's
        /// probing adds the platform's prefix and file extension to this bare name.
        /// </summary>
        private const string LibraryName = "ftd2xx";
        private const uint FT_OK = 0;
        private const uint FT_OPEN_BY_LISTINDEX = 0;
        /// <summary>
        /// Any flag other than these two is treated by OpenEx as a string argument.
        /// </summary>
        private const uint FT_OPEN_BY_LOCATION = 4;

        // FT_DEVICE_LIST_INFO_NODE: four 32-bit words, serial number[16], description[64], handle.
        private const int NodeSerialOffset = 16;
        /// <summary>
        /// Serial number occupies 16 bytes from offset 16, so the description starts at 32.
        /// </summary>
        private const int NodeDescriptionOffset = 32;
        /// <summary>
        /// 32 + 64 description bytes; on 64-bit this offset is also 8-byte aligned, so no padding
        /// comes before the handle.
        /// </summary>
        private static readonly int NodeHandleOffset = 96;
        /// <summary>
        /// Node stride: 100 bytes in a 32-bit process and 104 in a 64-bit one, so a wrong
        /// IntPtr.Size assumption would shift every node after the first.
        /// </summary>
        private static readonly int NodeSize = NodeHandleOffset + IntPtr.Size;

        /// <summary>
        /// IntPtr.Zero means this class has not loaded the library; FreeLibrary resets it so a
        /// later load runs again.
        /// </summary>
        private static IntPtr _LibraryHandle = IntPtr.Zero;

        /// <summary>
        /// The devices found by the last CreateDeviceInfoList or GetDeviceInfoDetail.
        /// </summary>
        public static FTDeviceInfoListItem[] DeviceInfoList { get; private set; } = new FTDeviceInfoListItem[0];
        #endregion

        #region native functions
        /// <summary>
        /// Every import returns the raw FT_STATUS as uint and uses Winapi, which is stdcall on
        /// 32-bit Windows and the platform default elsewhere.
        /// </summary>
        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_CreateDeviceInfoList(out uint numDevs);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_GetDeviceInfoList(IntPtr list, ref uint numDevs);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_Open(int deviceNumber, out IntPtr handle);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_OpenEx(IntPtr arg, uint flags, out IntPtr handle);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_Close(IntPtr handle);

        /// <summary>
        /// The driver writes into the two arrays, so callers must pass at least 16 and 64 bytes, as
        /// GetDeviceInfo does.
        /// </summary>
        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_GetDeviceInfo(IntPtr handle, out uint deviceType, out uint id, byte[] serialNumber, byte[] description, IntPtr dummy);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_ResetDevice(IntPtr handle);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_SetLatencyTimer(IntPtr handle, byte timer);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_SetBaudRate(IntPtr handle, uint baudRate);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_SetTimeouts(IntPtr handle, uint readTimeout, uint writeTimeout);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_SetDataCharacteristics(IntPtr handle, byte wordLength, byte stopBits, byte parity);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_SetFlowControl(IntPtr handle, ushort flowControl, byte xOn, byte xOff);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_GetModemStatus(IntPtr handle, out uint modemStatus);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_SetDtr(IntPtr handle);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_ClrDtr(IntPtr handle);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_SetRts(IntPtr handle);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_ClrRts(IntPtr handle);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_Purge(IntPtr handle, uint mask);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_GetQueueStatus(IntPtr handle, out uint rxBytes);

        /// <summary>
        /// The byte array is handed to the driver for the call's duration, and the driver fills it
        /// in place; bytesReturned says how much is valid.
        /// </summary>
        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_Read(IntPtr handle, byte[] buffer, uint bytesToRead, out uint bytesReturned);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_Write(IntPtr handle, byte[] buffer, uint bytesToWrite, out uint bytesWritten);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Winapi)]
        private static extern uint FT_SetEventNotification(IntPtr handle, uint eventMask, IntPtr param);
        #endregion

        #region Functions
        // --------------------------------------
        // internal Functions
        // --------------------------------------
        private static void check(uint status, string function)
        {
            // Each wrapper funnels through here, so one failed driver call aborts the whole
            // operation with the function name and numeric status in the message.
            if (status != FT_OK)
                throw new System.ApplicationException("Error in DriverFTDIWrapper: " + function + " returned FT_STATUS " + status);
        }

        private static string getString(byte[] bytes)
        {
            // Driver strings are zero-terminated inside fixed buffers: 'A','B',0,'C' yields "AB",
            // and a buffer with no zero is taken whole.
            int length = Array.IndexOf(bytes, (byte)0);
            if (length < 0)
                length = bytes.Length;
            return Encoding.ASCII.GetString(bytes, 0, length);
        }

        // --------------------------------------
        // library
        // --------------------------------------
        /// <summary>
        /// Loads the native library and reads the device list. Returns false when the library is
        /// not installed.
        /// </summary>
        public static bool TryLoadLibrary()
        {
            // Short-circuit: when the library is already loaded no load is attempted, but the
            // device list is still rebuilt below.
            if (_LibraryHandle == IntPtr.Zero
                && !NativeLibrary.TryLoad(LibraryName, typeof(DriverFTDIWrapper).Assembly, null, out _LibraryHandle))
                return false;
            // This can still throw on a driver error status, even though a missing library only
            // returns false.
            CreateDeviceInfoList();
            return true;
        }

        /// <summary>
        /// Loads the native library; throws when it is not installed.
        /// </summary>
        public static void LoadLibrary()
        {
            // NativeLibrary.Load throws when the library cannot be found; unlike TryLoadLibrary,
            // this does not scan devices.
            if (_LibraryHandle == IntPtr.Zero)
                _LibraryHandle = NativeLibrary.Load(LibraryName, typeof(DriverFTDIWrapper).Assembly, null);
        }

        public static bool FreeLibrary()
        {
            if (_LibraryHandle == IntPtr.Zero)
                return false;
            // Only the handle obtained by this class is released; afterwards _LibraryHandle is
            // zero again.
            NativeLibrary.Free(_LibraryHandle);
            _LibraryHandle = IntPtr.Zero;
            return true;
        }

        // --------------------------------------
        // device list
        // --------------------------------------
        /// <summary>
        /// Asks the driver for the attached devices and rebuilds DeviceInfoList.
        /// </summary>
        public static void CreateDeviceInfoList()
        {
            uint numDevs;
            // The first call makes the driver build its internal list and report how many nodes it
            // holds.
            check(FT_CreateDeviceInfoList(out numDevs), "FT_CreateDeviceInfoList");
            // With zero devices this empty array becomes DeviceInfoList and no unmanaged memory is
            // used.
            FTDeviceInfoListItem[] list = new FTDeviceInfoListItem[numDevs];
            if (numDevs > 0)
            {
                // Room for numDevs raw nodes, e.g. two devices in a 64-bit process take 208 bytes.
                IntPtr nodes = Marshal.AllocHGlobal(NodeSize * (int)numDevs);
                try
                {
                    // numDevs is passed by ref, so the driver reports how many nodes it actually
                    // wrote, and the array is resized to that count.
                    check(FT_GetDeviceInfoList(nodes, ref numDevs), "FT_GetDeviceInfoList");
                    list = new FTDeviceInfoListItem[numDevs];
                    for (int index = 0; index < numDevs; index++)
                    {
                        // Nodes lie back to back, so node n starts at n * NodeSize; with 104-byte
                        // nodes the second starts at byte 104.
                        IntPtr node = nodes + index * NodeSize;
                        byte[] serialNumber = new byte[16];
                        byte[] description = new byte[64];
                        // Copied into managed arrays first so getString can cut each text at its
                        // terminating zero.
                        Marshal.Copy(node + NodeSerialOffset, serialNumber, 0, serialNumber.Length);
                        Marshal.Copy(node + NodeDescriptionOffset, description, 0, description.Length);
                        list[index] = new FTDeviceInfoListItem
                        {
                            Flags = (DriverFTDI.DeviceInofListItemFlags)(uint)Marshal.ReadInt32(node, 0),
                            DeviceType = (uint)Marshal.ReadInt32(node, 4),
                            ID = (uint)Marshal.ReadInt32(node, 8),
                            LocId = (uint)Marshal.ReadInt32(node, 12),
                            SerialNumber = getString(serialNumber),
                            Description = getString(description),
                            Handle = Marshal.ReadIntPtr(node, NodeHandleOffset)
                        };
                    }
                }
                finally
                {
                    // Freed whether or not reading the nodes threw.
                    Marshal.FreeHGlobal(nodes);
                }
            }
            // Assigned only after a complete scan, so a throw anywhere above leaves the previous
            // list in place.
            DeviceInfoList = list;
        }

        /// <summary>
        /// Refreshes the details of the attached devices in DeviceInfoList.
        /// </summary>
        public static void GetDeviceInfoDetail()
        {
            CreateDeviceInfoList();
        }

        // --------------------------------------
        // open and close
        // --------------------------------------
        /// <summary>
        /// Opens a device by list index, serial number, description (string) or location
        /// (boxed int) and returns its handle.
        /// </summary>
        public static IntPtr OpenEx(uint flags, object arg)
        {
            IntPtr handle;
            if (flags == FT_OPEN_BY_LISTINDEX)
            {
                // List-index opening goes through FT_Open with a plain int; Convert.ToInt32
                // accepts a boxed int or numeric text.
                check(FT_Open(Convert.ToInt32(arg), out handle), "FT_Open");
            }
            else if (flags == FT_OPEN_BY_LOCATION)
            {
                // The location number is carried in the pointer value itself, not in memory it
                // points to.
                check(FT_OpenEx((IntPtr)Convert.ToInt32(arg), flags, out handle), "FT_OpenEx");
            }
            else
            {
                // Serial number or description is copied into unmanaged ANSI memory, which the
                // finally frees once FT_OpenEx has returned, success or failure.
                IntPtr text = Marshal.StringToHGlobalAnsi(Convert.ToString(arg));
                try
                {
                    check(FT_OpenEx(text, flags, out handle), "FT_OpenEx");
                }
                finally
                {
                    Marshal.FreeHGlobal(text);
                }
            }
            return handle;
        }

        public static void Close(IntPtr handle)
        {
            check(FT_Close(handle), "FT_Close");
        }

        public static FTDeviceInfoListItem GetDeviceInfo(IntPtr handle)
        {
            uint deviceType, id;
            byte[] serialNumber = new byte[16];
            byte[] description = new byte[64];
            // The last argument is passed as IntPtr.Zero.
            check(FT_GetDeviceInfo(handle, out deviceType, out id, serialNumber, description, IntPtr.Zero), "FT_GetDeviceInfo");
            return new FTDeviceInfoListItem
            {
                Flags = DriverFTDI.DeviceInofListItemFlags.DeviceCurrent,
                DeviceType = deviceType,
                ID = id,
                SerialNumber = getString(serialNumber),
                Description = getString(description),
                Handle = handle
            };
        }

        // --------------------------------------
        // settings
        // --------------------------------------
        public static void ResetDevice(IntPtr handle)
        {
            check(FT_ResetDevice(handle), "FT_ResetDevice");
        }

        public static void SetLatencyTimer(IntPtr handle, byte timerValue)
        {
            check(FT_SetLatencyTimer(handle, timerValue), "FT_SetLatencyTimer");
        }

        public static void SetBaudRate(IntPtr handle, uint baudRate)
        {
            check(FT_SetBaudRate(handle, baudRate), "FT_SetBaudRate");
        }

        /// <summary>
        /// Timeouts in milliseconds; 0 waits forever.
        /// </summary>
        public static void SetTimeouts(IntPtr handle, uint readTimeout, uint writeTimeout)
        {
            check(FT_SetTimeouts(handle, readTimeout, writeTimeout), "FT_SetTimeouts");
        }

        public static void SetDataCharacteristics(IntPtr handle, byte dataBits, byte stopBits, byte parity)
        {
            check(FT_SetDataCharacteristics(handle, dataBits, stopBits, parity), "FT_SetDataCharacteristics");
        }

        public static void SetFlowControl(IntPtr handle, ushort flowControl, byte xOnChar, byte xOffChar)
        {
            check(FT_SetFlowControl(handle, flowControl, xOnChar, xOffChar), "FT_SetFlowControl");
        }

        /// <summary>
        /// Returns the modem status byte (CTS 0x10, DSR 0x20, RI 0x40, DCD 0x80).
        /// </summary>
        public static uint GetModemStatus(IntPtr handle)
        {
            uint modemStatus;
            check(FT_GetModemStatus(handle, out modemStatus), "FT_GetModemStatus");
            // Only the low byte is returned: a driver value of 0x1230 becomes 0x30, which has the
            // CTS and DSR bits of the summary set.
            return modemStatus & 0xFF;
        }

        public static void SetDtr(IntPtr handle)
        {
            check(FT_SetDtr(handle), "FT_SetDtr");
        }

        public static void ClrDtr(IntPtr handle)
        {
            check(FT_ClrDtr(handle), "FT_ClrDtr");
        }

        public static void SetRts(IntPtr handle)
        {
            check(FT_SetRts(handle), "FT_SetRts");
        }

        public static void ClrRts(IntPtr handle)
        {
            check(FT_ClrRts(handle), "FT_ClrRts");
        }

        /// <summary>
        /// Clears the receive (1) and/or transmit (2) buffer.
        /// </summary>
        public static void Purge(IntPtr handle, uint mask)
        {
            check(FT_Purge(handle, mask), "FT_Purge");
        }

        public static void SetEventNotification(IntPtr handle, uint eventMask, SafeWaitHandle eventHandle)
        {
            // Only the raw OS handle is passed; eventHandle keeps ownership, so the caller must
            // keep it open while notifications can be signalled.
            check(FT_SetEventNotification(handle, eventMask, eventHandle.DangerousGetHandle()), "FT_SetEventNotification");
        }

        // --------------------------------------
        // read and write
        // --------------------------------------
        /// <summary>
        /// Reads up to bytesToRead bytes; returns fewer when the read timeout ends the wait.
        /// </summary>
        public static byte[] Read(IntPtr handle, uint bytesToRead)
        {
            // Allocated at full size first; with bytesToRead 0 an empty array is returned.
            byte[] buffer = new byte[bytesToRead];
            uint bytesReturned;
            check(FT_Read(handle, buffer, bytesToRead, out bytesReturned), "FT_Read");
            // A short read, e.g. 10 requested and 4 received, trims the array to 4 bytes so Length
            // equals the bytes actually read.
            if (bytesReturned != bytesToRead)
                Array.Resize(ref buffer, (int)bytesReturned);
            return buffer;
        }

        /// <summary>
        /// Reads the bytes waiting in the receive queue (possibly none).
        /// </summary>
        public static byte[] ReadExisting(IntPtr handle)
        {
            uint rxBytes;
            check(FT_GetQueueStatus(handle, out rxBytes), "FT_GetQueueStatus");
            // An empty queue returns at once without calling FT_Read, so this never waits for the
            // read timeout.
            if (rxBytes == 0)
                return new byte[0];
            // Requests exactly the queued count, so the read normally completes without waiting.
            return Read(handle, rxBytes);
        }

        /// <summary>
        /// Reads one byte; throws TimeoutException when none arrives within the read timeout.
        /// </summary>
        public static byte ReadByte(IntPtr handle)
        {
            byte[] buffer = Read(handle, 1);
            // An empty result means the read timeout expired before any byte arrived.
            if (buffer.Length == 0)
                throw new TimeoutException("DriverFTDIWrapper: no byte received within the read timeout");
            return buffer[0];
        }

        public static void Write(IntPtr handle, byte[] bytes)
        {
            uint bytesWritten;
            // The whole array is written; bytesWritten is received but not compared with the
            // length.
            check(FT_Write(handle, bytes, (uint)bytes.Length, out bytesWritten), "FT_Write");
        }
        #endregion
    }
}
