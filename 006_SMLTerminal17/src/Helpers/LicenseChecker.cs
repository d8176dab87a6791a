/*
 * Process-wide singleton that records whether the application license passed its check and decides
 * whether a port belongs to a device carrying one of two fixed three-letter identifiers. USB port
 * names are tested by prefix only. COM port names are resolved through a WMI query over Plug and
 * Play entities, and each answer found is cached per port name for the life of the instance.
 */
namespace SMLTerminal17.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Management;
    using System.Windows;

    using SMLTerminal17.ViewModels;

    public class LicenseChecker
    {
        #region Public Constants

        public const string CONST_RALVENOR_IDENTIFIER_OPTICAL_HEADS = "ZEH";

        public const string CONST_RALVENOR_IDENTIFIER_RS485_DEVICE = "ZER";

        #endregion

        #region Static Fields

        private static LicenseChecker _instance = null;

        private static readonly object _lockObject = new object();

        #endregion

        #region Fields

        /// <summary>
        /// Per-port cache of COM lookups, keyed by the exact port name passed in; unlike Instance
        /// it is not guarded by the lock.
        /// </summary>
        private Dictionary<string, bool> _checkedComDevices = new Dictionary<string, bool>();

        #endregion

        #region Constructors and Destructors

        private LicenseChecker()
        {
        }

        #endregion

        #region Public Properties

        public static LicenseChecker Instance
        {
            get
            {
                // Every read of Instance takes the lock, so two threads cannot each create an
                // instance and see different caches.
                lock (_lockObject)
                {
                    if (_instance == null)
                    {
                        _instance = new LicenseChecker();
                    }

                    return _instance;
                }
            }
        }

        public bool IsLicensed { get; private set; }

        public bool RalvenorInterfaceFound { get; private set; }

        #endregion

        #region Public Methods and Operators

        public void CheckLicenseEx(AppLicense zlic)
        {
            // Reset first so that an exception from the check leaves IsLicensed false rather than
            // keeping an earlier result.
            this.IsLicensed = false;

            try
            {
                this.IsLicensed = zlic.CheckLicense();
            }
            catch (Exception ex)
            {
                // The exception is shown to the user as full text, including the stack trace, and
                // is not rethrown.
                MessageBox.Show(ex.ToString());
            }
        }

        public bool CheckIsRalvenorUsbDevice(string usbPortName)
        {
            // Prefix test with the default culture-sensitive, case-sensitive StartsWith; a null
            // port name throws NullReferenceException.
            return usbPortName.StartsWith(CONST_RALVENOR_IDENTIFIER_OPTICAL_HEADS)
                   || usbPortName.StartsWith(CONST_RALVENOR_IDENTIFIER_RS485_DEVICE);
        }

        public bool CheckIsRalvenorComDevice(string comPortName)
        {
            // A cache hit skips the WMI query; only ports that matched an entity are ever cached.
            if (this._checkedComDevices.ContainsKey(comPortName))
            {
                return this._checkedComDevices[comPortName];
            }

            using (var searcher = new ManagementObjectSearcher("root\\CIMV2", 
                                                               "SELECT * FROM Win32_PnPEntity WHERE ClassGuid=\"{4d36e978-e325-11ce-bfc1-08002be10318}\""))
            {
                foreach (var queryObj in searcher.Get())
                {
                    // Substring match on the entity name, and the first enumerated match wins:
                    // "COM1" also matches an entity whose name contains "(COM10)".
                    if (queryObj["Name"].ToString().Contains(comPortName))
                    {
                        // Unlike the USB check, DeviceID only has to contain either identifier
                        // somewhere, not start with it.
                        this._checkedComDevices[comPortName] =
                            queryObj["DeviceID"].ToString().Contains(CONST_RALVENOR_IDENTIFIER_OPTICAL_HEADS)
                            || queryObj["DeviceID"].ToString().Contains(CONST_RALVENOR_IDENTIFIER_RS485_DEVICE);

                        return this._checkedComDevices[comPortName];
                    }
                }
            }

            // No entity matched: false is returned but not cached, so the next call queries WMI
            // again.
            return false;
        }

        #endregion
    }
}
