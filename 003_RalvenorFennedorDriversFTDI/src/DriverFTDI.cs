/*
 * Wraps a native FTDI library reached through DriverFTDIWrapper behind a serial-port-style API of
 * settings, open/close, read/write and line control. The constructor sets defaults through the
 * property setters, tries to load the library and, if it loads, fills a static list of available
 * devices that all instances share. Open takes the mode from the two-character PortName prefix,
 * opens a handle and then applies data characteristics, baud rate, timeouts and latency. Most
 * operations first call checkEnvironment, which needs a loaded library and a non-zero handle.
 * InitializeReceiveEventHandler starts a background task that reads on each driver signal until
 * Close stops it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.IO.Ports;
using System.Text;

namespace Ralvenor.Fennedor.Drivers.FTDI
{
    public class DriverFTDI
    {
        //-----------------------------------------------
        #region enums
        //-----------------------------------------------
        public enum FTOpenFlags : int
        {
            FT_OPEN_BY_LISTINDEX = 0,     // Open by index in FTDeviceInfoList array
            FT_OPEN_BY_SERIAL_NUMBER = 1, // Open by serial number (string)
            FT_OPEN_BY_DESCRIPTION = 2,   // Open by description (string)
            FT_OPEN_BY_LOCATION = 4       // Open by location Id (unsigned int)
        }

        /// <summary>
        /// The zero member has no bits, and 0x03 is the OR of 0x01 and 0x02.
        /// initializeDeviceInfoList compares with equality, so only entries exactly equal to 0x00
        /// or 0x02 count as available.
        /// </summary>
        [Flags]
        public enum DeviceInofListItemFlags : uint
        {
            DeviceAvailable = 0x00,
            DeviceOpenByAnotherProcess = 0x01,
            DeviceAvailableAndHighSpeed = 0x02,
            DeviceHighSpeedAndOpenByAnotherProcess = 0x03,
            DeviceCurrent = 0xff
        }

        public enum FTListDeviceFlags : uint
        {
            FT_LIST_NUMBER_ONLY = 0x80000000,
            FT_LIST_BY_INDEX = 0x40000000,
            FT_LIST_ALL = 0x20000000,
            /// <summary>
            /// Equals FT_LIST_NUMBER_ONLY | FT_LIST_BY_INDEX, 0x80000000 | 0x40000000.
            /// </summary>
            FT_LIST_MASK = 0xC0000000
        }

        public enum FTDataCharacteristicsDataBits : int
        {
            /// <summary>
            /// The values are stored as int, and SetDataCharacteristics casts them back to byte
            /// before passing them to the wrapper.
            /// </summary>
            FT_BITS_8 = (byte)8,
            FT_BITS_7 = (byte)7
        }

        public enum FTDataCharacteristicsStopBits : int
        {
            FT_STOP_BITS_1 = (byte)0,
            FT_STOP_BITS_2 = (byte)2
        }

        public enum FTDataCharacteristicsParity : int
        {
            FT_PARITY_NONE = (byte)0,
            FT_PARITY_ODD = (byte)1,
            FT_PARITY_EVEN = (byte)2,
            FT_PARITY_MARK = (byte)3,
            FT_PARITY_SPACE = (byte)4
        }

        public enum FTFlowControl : int
        {
            /// <summary>
            /// SetFlowControl casts the chosen value to ushort for the wrapper.
            /// </summary>
            FT_FLOW_NONE = 0x0000,
            FT_FLOW_RTS_CTS = 0x0100,
            FT_FLOW_DTR_DSR = 0x0200,
            FT_FLOW_XON_XOFF = 0x0400
        }


        public enum FTPurgeFlags : int
        {
            /// <summary>
            /// The two bits can be combined: the parameterless Purge sends 1 | 2 = 3.
            /// </summary>
            FT_PURGE_RX = 1,
            FT_PURGE_TX = 2
        }


        public enum FTEventNotificationMasks : int
        {
            /// <summary>
            /// InitializeReceiveEventHandler registers only this bit. FT_EVENT_ALL evaluates to
            /// 0x0003.
            /// </summary>
            FT_EVENT_RXCHAR = 0x0001,
            FT_EVENT_MODEM_STATUS = 0x0002,
            FT_EVENT_ALL = (FT_EVENT_RXCHAR | FT_EVENT_MODEM_STATUS)
        }

        public enum FTModemStatusFlags : int
        {
            /// <summary>
            /// GetModemStatus casts the raw status to this type. The enum is not [Flags], so a
            /// value such as CTS plus DSR (0x30) has no name and should be tested bit by bit with
            /// &amp;.
            /// </summary>
            UNKNOWN = 0x00,
            CTS = 0x10,
            DSR = 0x20,
            RI = 0x40,
            DCD = 0x80
        }


        #endregion



        #region Events
        /// <summary>
        /// Raised from the receive task. When ReadExisting throws, ByteData stays null and
        /// ErrorMessage holds the exception message.
        /// </summary>
        public delegate void FTD2XXDataReceiveEventHandler(object sender, FTD2XXDataReceivedEvntArgs e);
        public class FTD2XXDataReceivedEvntArgs : EventArgs
        {
            public byte[] ByteData;
            public string ErrorMessage = "";
        }
        #endregion

        #region variable

        /// <summary>
        /// Set only in the constructor from TryLoadLibrary. checkFTD2XX throws when it is false,
        /// which blocks Open and every checked operation.
        /// </summary>
        private bool _IsFTD2XXAvailable;

        public bool IsFTD2XXAvailable
        {
            get { return _IsFTD2XXAvailable; }
        }

        /// <summary>
        /// Static, so every instance sees the same list. It is built by the first instance that
        /// loads the library and rebuilt by ReloadDeviceInfoList. It stays null if the library
        /// never loaded.
        /// </summary>
        private static List<DeviceInfoListItem> deviceInfoList;

        public List<DeviceInfoListItem> DeviceInfoList
        {
            get { return deviceInfoList; }
        }

        /// <summary>
        /// Set only after Open finishes every setup step. Close clears it in a finally block even
        /// when the native close throws.
        /// </summary>
        private bool _IsDeviceOpen;

        /// <summary>
        /// Filled by Open from the opened device and nulled by Close. checkForAlreadyOpen uses its
        /// SerialNumber in the error message.
        /// </summary>
        private DriverFTDIWrapper.FTDeviceInfoListItem currentDeviceInfo;
        /// <summary>
        /// Zero means no device. checkDeviceHandle throws on zero, and Open resets it to zero when
        /// setup fails.
        /// </summary>
        private IntPtr ptrDeviceHandle = IntPtr.Zero;

        private AutoResetEvent receiveDataEvent;
        private Task receiveTask;
        /// <summary>
        /// Polled by the receive loop. Close clears it and then signals receiveDataEvent so a
        /// blocked WaitOne returns and the loop ends.
        /// </summary>
        private bool receiveTaskRun;

        #region COM interface settings
        private String _PortName;
        private int _BaudRate;
        private Parity _Parity;
        private int _DataBits;
        private StopBits _StopBit;
        private int _ReadTimeout;

        private event FTD2XXDataReceiveEventHandler receivedHandler;
        #endregion

        #region Initialization and Properties
        /// <summary>
        /// The defaults go through the setters so the FT* mirror properties are filled too.
        /// BaudRate stays 0 and PortName stays null, so PortName must be set before the
        /// parameterless Open.
        /// </summary>
        public DriverFTDI()
        {
            this.OpenFlag = FTOpenFlags.FT_OPEN_BY_SERIAL_NUMBER;
            this.Parity = Parity.None;
            this.DataBits = 8;
            this.StopBit = StopBits.One;
            this.ReadTimeout = 50;
            this.WriteTimeout = 4000;

            _IsFTD2XXAvailable = DriverFTDIWrapper.TryLoadLibrary();
            if (_IsFTD2XXAvailable)
            {
                // Only the first instance builds the shared list. Later instances reuse it until
                // ReloadDeviceInfoList is called.
                if (deviceInfoList == null)
                    initializeDeviceInfoList();
            }

        }

        /// <summary>
        /// The value must not be null, because StartsWith would throw. Open removes the first two
        /// characters before use.
        /// </summary>
        public String PortName
        {
            get { return _PortName; }
            set
            {
                _PortName = value;
                if (value.StartsWith("S."))
                    this.OpenFlag = FTOpenFlags.FT_OPEN_BY_SERIAL_NUMBER;
                else if (value.StartsWith("L."))
                    this.OpenFlag = FTOpenFlags.FT_OPEN_BY_LOCATION;
                else if (value.StartsWith("D."))
                    this.OpenFlag = FTOpenFlags.FT_OPEN_BY_DESCRIPTION;
                else if (value.StartsWith("I."))
                    this.OpenFlag = FTOpenFlags.FT_OPEN_BY_LISTINDEX;
                else
                {
                    // An unprefixed value is treated as a serial number, e.g. "AB12" is stored as
                    // "S.AB12" with FT_OPEN_BY_SERIAL_NUMBER.
                    _PortName = "S." + value;
                    this.OpenFlag = FTOpenFlags.FT_OPEN_BY_SERIAL_NUMBER;
                }
            }
        }

        /// <summary>
        /// While the device is open, a new rate is sent at once without the environment checks.
        /// Otherwise it is only stored, and Open applies it.
        /// </summary>
        public int BaudRate
        {
            get { return _BaudRate; }
            set
            {
                _BaudRate = value;
                if (this.IsOpen)
                    this.SetBaudRate(_BaudRate, false);
            }
        }

        /// <summary>
        /// Only the FTParity mirror is updated, not the device. The new parity takes effect at the
        /// next Open or an explicit SetDataCharacteristics call.
        /// </summary>
        public Parity Parity
        {
            get { return _Parity; }
            set
            {
                _Parity = value;
                // Any value that is not a known Parity falls back to no parity, and the property
                // then reads back as None.
                if (value == Parity.None)
                    this.FTParity = FTDataCharacteristicsParity.FT_PARITY_NONE;
                else if (value == Parity.Even)
                    this.FTParity = FTDataCharacteristicsParity.FT_PARITY_EVEN;
                else if (value == Parity.Odd)
                    this.FTParity = FTDataCharacteristicsParity.FT_PARITY_ODD;
                else if (value == Parity.Mark)
                    this.FTParity = FTDataCharacteristicsParity.FT_PARITY_MARK;
                else if (value == Parity.Space)
                    this.FTParity = FTDataCharacteristicsParity.FT_PARITY_SPACE;
                else
                {
                    this.FTParity = FTDataCharacteristicsParity.FT_PARITY_NONE;
                    _Parity = Parity.None;
                }
            }
        }

        /// <summary>
        /// Only 7 and 8 are kept. Any other value, e.g. 5, is stored as 8 and reads back as 8.
        /// </summary>
        public int DataBits
        {
            get { return _DataBits; }
            set
            {
                _DataBits = value;
                if (value == 8)
                    this.FTDataBits = FTDataCharacteristicsDataBits.FT_BITS_8;
                else if (value == 7)
                    this.FTDataBits = FTDataCharacteristicsDataBits.FT_BITS_7;
                else
                {
                    this.FTDataBits = FTDataCharacteristicsDataBits.FT_BITS_8;
                    _DataBits = 8;
                }
            }
        }

        /// <summary>
        /// Only One and Two are kept. None or OnePointFive fall back to One in both the property
        /// and FTStopBits.
        /// </summary>
        public StopBits StopBit
        {
            get { return _StopBit; }
            set
            {
                _StopBit = value;
                if (value == StopBits.One)
                    FTStopBits = FTDataCharacteristicsStopBits.FT_STOP_BITS_1;
                else if (value == StopBits.Two)
                    FTStopBits = FTDataCharacteristicsStopBits.FT_STOP_BITS_2;
                else
                {
                    _StopBit = StopBits.One;
                    FTStopBits = FTDataCharacteristicsStopBits.FT_STOP_BITS_1;
                }
            }
        }

        /// <summary>
        /// While the device is open, both the read timeout and the current WriteTimeout are sent to
        /// the device.
        /// </summary>
        public int ReadTimeout
        {
            get { return _ReadTimeout; }
            set
            {
                _ReadTimeout = value;
                if (this.IsOpen)
                    this.SetTimeouts(_ReadTimeout, this.WriteTimeout, false);
            }
        }

        /// <summary>
        /// Setting this alone does not reach the device. It is applied by Open, by a later
        /// ReadTimeout change or by SetTimeouts.
        /// </summary>
        public int WriteTimeout
        {
            get;
            set;
        }

        /// <summary>
        /// Set by the PortName setter from its prefix, and used by the parameterless Open.
        /// </summary>
        public FTOpenFlags OpenFlag
        {
            get;
            private set;
        }

        public FTDataCharacteristicsParity FTParity
        {
            get;
            private set;
        }

        public FTDataCharacteristicsDataBits FTDataBits
        {
            get;
            private set;
        }

        public FTDataCharacteristicsStopBits FTStopBits
        {
            get;
            private set;
        }
        #endregion Initialization and Properties
        #endregion


        #region Functions
        // --------------------------------------
        // internal Functions
        // --------------------------------------
        private void initializeDeviceInfoList()
        {
            // Replaces the shared list rather than clearing it, so references taken earlier keep
            // the old entries. Handle is never copied and stays IntPtr.Zero.
            deviceInfoList = new List<DeviceInfoListItem>();
            for (int index = 0; index < DriverFTDIWrapper.DeviceInfoList.Length; index++)
            {
                if ((DriverFTDIWrapper.DeviceInfoList[index].Flags == DeviceInofListItemFlags.DeviceAvailable)
                    || (DriverFTDIWrapper.DeviceInfoList[index].Flags == DeviceInofListItemFlags.DeviceAvailableAndHighSpeed))
                {
                    DeviceInfoListItem deviceInfoItem = new DeviceInfoListItem();
                    deviceInfoItem.Description = DriverFTDIWrapper.DeviceInfoList[index].Description;
                    deviceInfoItem.DeviceType = DriverFTDIWrapper.DeviceInfoList[index].DeviceType;
                    deviceInfoItem.Flags = DriverFTDIWrapper.DeviceInfoList[index].Flags;
                    deviceInfoItem.ID = DriverFTDIWrapper.DeviceInfoList[index].ID;
                    deviceInfoItem.LocId = DriverFTDIWrapper.DeviceInfoList[index].LocId;
                    deviceInfoItem.SerialNumber = DriverFTDIWrapper.DeviceInfoList[index].SerialNumber;
                    deviceInfoList.Add(deviceInfoItem);
                }
            }
        }

        /// <summary>
        /// Asks the wrapper to query the devices again, then rebuilds the filtered shared list from
        /// the wrapper's refreshed array. It does not check whether the library is loaded.
        /// </summary>
        public void ReloadDeviceInfoList()
        {
            DriverFTDIWrapper.GetDeviceInfoDetail();
            initializeDeviceInfoList();
        }

        public class DeviceInfoListItem
        {
            public DeviceInofListItemFlags Flags;
            public uint DeviceType;
            public uint ID;
            public uint LocId;
            public String SerialNumber;
            public String Description;
            public IntPtr Handle;
        }


        /// <summary>
        /// Leaves _IsFTD2XXAvailable unchanged, so the checks still pass after the library is
        /// freed.
        /// </summary>
        public bool FreeLibrary()
        {
            return DriverFTDIWrapper.FreeLibrary();
        }


        /// <summary>
        /// The library check runs first, so a missing library is reported before a missing handle.
        /// </summary>
        private void checkEnvironment()
        {
            checkFTD2XX();
            checkDeviceHandle();
        }

        private void checkDeviceHandle()
        {
            if (ptrDeviceHandle == IntPtr.Zero)
                throw new System.ApplicationException("Error in DriverFTD2XXDyn: No device handle");
        }

        private void checkFTD2XX()
        {
            if (!_IsFTD2XXAvailable)
                throw new System.ApplicationException("Error in DriverFTD2XXDyn: Data link library 'ftd2xx.dll' not available");
        }

        private void checkForAlreadyOpen()
        {
            if (_IsDeviceOpen)
                throw new System.ApplicationException("Error in DriverFTD2XXDyn: Driver already opened by '" + this.currentDeviceInfo.SerialNumber + "'");
        }


        public void Open()
        {
            this.Open(this.OpenFlag, this.PortName);
        }

        /// <summary>
        /// The first two characters are always removed whatever the flag, so deviceToOpen needs a
        /// two-character prefix. A shorter string makes Substring throw before any handle is
        /// opened.
        /// </summary>
        public void Open(FTOpenFlags flag, string deviceToOpen)
        {
            checkFTD2XX();
            checkForAlreadyOpen();

            string toOpen = deviceToOpen.Substring(2);
            if (flag == FTOpenFlags.FT_OPEN_BY_LOCATION)
            {
                // Location mode parses the rest as a number, e.g. "L.17" opens location 17. Text
                // that is not a number throws FormatException before OpenEx is called.
                ptrDeviceHandle = DriverFTDIWrapper.OpenEx((uint)flag, Convert.ToInt32(toOpen));
            }
            else
            {
                ptrDeviceHandle = DriverFTDIWrapper.OpenEx((uint)flag, toOpen);
            }
            try
            {
                // The settings are applied with checkEnv false, so the checks are skipped.
                this.SetDataCharacteristics(this.FTDataBits, this.FTStopBits, this.FTParity, false);
                this.SetBaudRate(this.BaudRate, false);
                this.SetTimeouts(this.ReadTimeout, this.WriteTimeout, false);

                // Get and store some device type details.
                currentDeviceInfo = DriverFTDIWrapper.GetDeviceInfo(ptrDeviceHandle);
                // A fixed latency value set on every open. SetLatencyTimer can change it
                // afterwards.
                DriverFTDIWrapper.SetLatencyTimer(ptrDeviceHandle, 2);
            }
            catch
            {
                // Errors from the cleanup close are swallowed so that the first setup failure is
                // the one rethrown. _IsDeviceOpen stays false.
                try
                {
                    DriverFTDIWrapper.Close(ptrDeviceHandle);
                }
                catch
                {
                }
                ptrDeviceHandle = IntPtr.Zero;
                throw;
            }
            _IsDeviceOpen = true;
        }

        public bool IsOpen
        {
            get { return _IsDeviceOpen; }
        }


        public void Close()
        {
            this.Close(true);
        }

        /// <summary>
        /// Callable in any state. It stops the receive task, drops the handler subscription and
        /// closes the native handle. Native close errors are rethrown only when throwException is
        /// true.
        /// </summary>
        public void Close(bool throwException)
        {
            receiveTaskRun = false;
            if (receiveDataEvent != null)
                receiveDataEvent.Set();
            this.currentDeviceInfo = null;
            // Gives the woken task time to leave WaitOne before the event is closed below.
            Thread.Sleep(100);
            if (receiveDataEvent != null)
                receiveDataEvent.Close();
            receiveDataEvent = null;
            // Subscribers are dropped, so after a reopen InitializeReceiveEventHandler must be
            // called again.
            receivedHandler = null;
            receiveTask = null;
            try
            {
                DriverFTDIWrapper.Close(ptrDeviceHandle);
            }
            catch
            {
                if (throwException)
                    throw;
            }
            finally
            {
                _IsDeviceOpen = false;
            }

        }

        public void ResetDevice()
        {
            checkEnvironment();
            DriverFTDIWrapper.ResetDevice(ptrDeviceHandle);
        }

        public void SetDataCharacteristics(FTDataCharacteristicsDataBits dataBits, FTDataCharacteristicsStopBits stopBits, FTDataCharacteristicsParity parity)
        {
            this.SetDataCharacteristics(dataBits, stopBits, parity, true);
        }

        public void SetDataCharacteristics(FTDataCharacteristicsDataBits dataBits, FTDataCharacteristicsStopBits stopBits, FTDataCharacteristicsParity parity, bool checkEnv)
        {
            if (checkEnv)
                checkEnvironment();
            DriverFTDIWrapper.SetDataCharacteristics(ptrDeviceHandle, (byte)dataBits, (byte)stopBits, (byte)parity);
        }

        public void SetTimeouts(int readTimeout, int writeTimeout)
        {
            this.SetTimeouts(readTimeout, writeTimeout, true);
        }

        /// <summary>
        /// Values of zero or below are sent as 0, e.g. a readTimeout of -1 becomes 0.
        /// </summary>
        public void SetTimeouts(int readTimeout, int writeTimeout, bool checkEnv)
        {
            if (checkEnv)
                checkEnvironment();
            uint rt = 0, wt = 0;
            if (readTimeout > 0)
                rt = (uint)readTimeout;
            if (writeTimeout > 0)
                wt = (uint)writeTimeout;
            DriverFTDIWrapper.SetTimeouts(ptrDeviceHandle, rt, wt);
        }

        public void SetLatencyTimer(byte timerValue)
        {
            checkEnvironment();
            DriverFTDIWrapper.SetLatencyTimer(ptrDeviceHandle, timerValue);
        }

        public void SetBaudRate(int baudRate)
        {
            this.SetBaudRate(baudRate, true);
        }

        /// <summary>
        /// A rate of zero or below is sent as 0.
        /// </summary>
        public void SetBaudRate(int baudRate, bool checkEnv)
        {
            if (checkEnv)
                this.checkEnvironment();
            uint baud = 0;
            if (baudRate > 0)
                baud = (uint)baudRate;
            DriverFTDIWrapper.SetBaudRate(ptrDeviceHandle, baud);
        }

        /// <summary>
        /// The xOnChar and xOffChar bytes are passed to the wrapper as given, whichever flow mode
        /// is chosen.
        /// </summary>
        public void SetFlowControl(FTFlowControl flag, byte xOnChar, byte xOffChar)
        {
            checkEnvironment();
            DriverFTDIWrapper.SetFlowControl(ptrDeviceHandle, (ushort)flag, xOnChar, xOffChar);
        }

        public FTModemStatusFlags GetModemStatus()
        {
            checkEnvironment();
            // The raw status is cast without masking, so bits outside the named members are kept.
            return (FTModemStatusFlags)DriverFTDIWrapper.GetModemStatus(ptrDeviceHandle);
        }


        /// <summary>
        /// Passes the request to the wrapper as given. The length of the result depends on the
        /// wrapper and the timeouts.
        /// </summary>
        public byte[] Read(uint bytesToRead)
        {
            checkEnvironment();
            return DriverFTDIWrapper.Read(ptrDeviceHandle, bytesToRead);
        }

        /// <summary>
        /// The receive task calls this on every signal, so its exceptions end up in the event args'
        /// ErrorMessage.
        /// </summary>
        public byte[] ReadExisting()
        {
            checkEnvironment();
            return DriverFTDIWrapper.ReadExisting(ptrDeviceHandle);
        }

        public byte ReadByte()
        {
            checkEnvironment();
            return DriverFTDIWrapper.ReadByte(ptrDeviceHandle);
        }

        /// <summary>
        /// The string is encoded as ASCII, so characters outside that range become '?'. The return
        /// value is data.Length, not a count reported by the device.
        /// </summary>
        public int Write(string data)
        {
            checkEnvironment();
            DriverFTDIWrapper.Write(ptrDeviceHandle, System.Text.Encoding.ASCII.GetBytes(data));
            return data.Length;
        }

        /// <summary>
        /// Returns the input length, not a count from the wrapper.
        /// </summary>
        public int Write(byte[] bytes)
        {
            checkEnvironment();
            DriverFTDIWrapper.Write(ptrDeviceHandle, bytes);
            return bytes.Length;
        }


        /// <summary>
        /// The flag is cast to byte, so a combined value such as 3 clears both buffers.
        /// </summary>
        public void Purge(FTPurgeFlags flag)
        {
            checkEnvironment();
            DriverFTDIWrapper.Purge(ptrDeviceHandle, (byte)flag);

        }

        public void Purge()
        {
            checkEnvironment();
            DriverFTDIWrapper.Purge(ptrDeviceHandle, (byte)(FTPurgeFlags.FT_PURGE_RX | FTPurgeFlags.FT_PURGE_TX));
        }

        /// <summary>
        /// Each line-control method checks the environment first, so it throws when no handle is
        /// held.
        /// </summary>
        public void SetDtr()
        {
            checkEnvironment();
            DriverFTDIWrapper.SetDtr(ptrDeviceHandle);
        }
        public void ClrDtr()
        {
            checkEnvironment();
            DriverFTDIWrapper.ClrDtr(ptrDeviceHandle);
        }
        public void SetRts()
        {
            checkEnvironment();
            DriverFTDIWrapper.SetRts(ptrDeviceHandle);
        }
        public void ClrRts()
        {
            checkEnvironment();
            DriverFTDIWrapper.ClrRts(ptrDeviceHandle);
        }

        #region Eventhandler
        /// <summary>
        /// Asks the driver to signal an AutoResetEvent whenever characters arrive, then starts a
        /// long-running loop that turns each signal into one handler call. Each wake reads all
        /// bytes waiting at that moment.
        /// </summary>
        public void InitializeReceiveEventHandler(FTD2XXDataReceiveEventHandler handler)
        {
            checkEnvironment();
            uint eventMask = (uint)(FTEventNotificationMasks.FT_EVENT_RXCHAR);
            receiveDataEvent = new AutoResetEvent(false);
            // The handler is added to any already registered, and Close clears them all.
            receivedHandler += handler;
            DriverFTDIWrapper.SetEventNotification(ptrDeviceHandle, eventMask, receiveDataEvent.SafeWaitHandle);
            receiveTask = Task.Factory.StartNew(
                () =>
                {
                    // The run flag is set inside the task, so the loop starts once the task is
                    // scheduled.
                    receiveTaskRun = true;
                    while (receiveTaskRun)
                    {
                        try
                        {
                            receiveDataEvent.WaitOne();
                            // A wake caused by Close rather than data is recognised here, and no
                            // read is attempted.
                            if (!receiveTaskRun)
                                break;
                            FTD2XXDataReceivedEvntArgs args = new FTD2XXDataReceivedEvntArgs();
                            try
                            {
                                args.ByteData = ReadExisting();
                            }
                            catch (Exception ex)
                            {
                                // A failed read does not end the loop. The handler is still
                                // called, with ByteData null and the message set.
                                args.ErrorMessage = ex.Message;
                            }
                            // The handler runs on the background task's thread, not the caller's,
                            // so consumers must marshal to a UI thread themselves.
                            if (receivedHandler != null)
                                receivedHandler(this, args);
                        }
                        catch (System.Threading.ThreadAbortException)
                        {
                            // Task stopped externally and not by thread ending
                            receiveTaskRun = false;
                        }
                    }
                });


        }
        #endregion Eventhandler
        #endregion
    }
}
