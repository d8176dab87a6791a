namespace Ralvenor.Fennedor.Libraries.Providers.License
{
    /// <summary>
    /// The licence RalvenorLicenseProvider grants: it carries the licence record read from the
    /// licence file.
    /// </summary>
    public class RalvenorLicenseRunTime : System.ComponentModel.License
    {
        #region Fields

        private RalvenorLicenseValue _LicenseValue;

        #endregion

        #region Constructors

        public RalvenorLicenseRunTime(RalvenorLicenseValue licenseValue)
        {
            _LicenseValue = licenseValue;
        }

        #endregion

        #region Properties

        public RalvenorLicenseValue LicenseValue
        {
            get { return _LicenseValue; }
        }

        /// <summary>
        /// The GUID the licence is issued for.
        /// </summary>
        public override string LicenseKey
        {
            get { return _LicenseValue.Guid; }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// The licence holds no resources.
        /// </summary>
        public override void Dispose()
        {
        }

        #endregion
    }
}
