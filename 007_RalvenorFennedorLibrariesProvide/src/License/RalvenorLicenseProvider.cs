using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using Ralvenor.Fennedor.Libraries.Providers.Folder;

namespace Ralvenor.Fennedor.Libraries.Providers.License
{
    /// <summary>
    /// Licence provider for types marked [LicenseProvider(typeof(RalvenorLicenseProvider))] and
    /// [Guid]: it grants the licence held in the file "&lt;GUID&gt;.lic" in the common application
    /// folder (RalvenorAppFolder) when that file's record is issued for the type's GUID.
    /// Without such a licence it grants nothing.
    /// </summary>
    public class RalvenorLicenseProvider : LicenseProvider
    {
        #region Enums

        public enum LicenseTypes
        {
            Demo,
            TRIAL,
            ReleaseTrialExpireAfter
        }

        public enum LicenseFunctionalities
        {
            Classic
        }

        public enum LicenseInternalFeatures
        {
            none
        }

        public enum LicenseHardwareRestrictions
        {
            none
        }

        public enum LicenseRegistrationRequired
        {
            no,
            yes
        }

        #endregion

        #region Constants

        /// <summary>
        /// Date format of the licence record's bit format (8 ASCII bytes).
        /// </summary>
        private const string ConstDateFormat = "yyyyMMdd";

        private const string ConstLicenseFileExtension = ".lic";

        #endregion

        #region LicenseProvider

        public override System.ComponentModel.License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            string fileName = BuildLicenseFileName(type);
            RalvenorLicenseValue value = null;
            string reason = null;

            try
            {
                using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(fileName)))
                {
                    value = RalvenorLicenseValue.FromStream(stream);
                }
            }
            catch (Exception ex)
            {
                value = null;
                reason = ex.Message;
            }

            Guid licenseGuid;
            if (value == null)
            {
                reason = string.Format("No valid licence file '{0}' ({1})", fileName, reason ?? "empty");
            }
            else if (!Guid.TryParse(value.Guid, out licenseGuid) || licenseGuid != type.GUID)
            {
                reason = string.Format("The licence file '{0}' is not issued for {1}", fileName, type.GUID);
            }
            else if (value.RegistrationRequired != LicenseRegistrationRequired.no)
            {
                // The registration (Registration/) is not part of this build, so a licence that
                // needs it can't be checked.
                reason = string.Format("The licence file '{0}' needs a registration", fileName);
            }

            if (reason != null)
            {
                if (allowExceptions)
                {
                    throw new LicenseException(type, instance, reason);
                }
                return null;
            }

            if (value.LicType == LicenseTypes.TRIAL || value.LicType == LicenseTypes.ReleaseTrialExpireAfter)
            {
                value.RemainingValue = value.ExpirationValue - (DateTime.Today - value.StartDate.Date).Days;
            }

            return new RalvenorLicenseRunTime(value);
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Full name of the licence file of a licensed type: "&lt;GUID&gt;.lic" in the common
        /// application folder.
        /// </summary>
        private static string BuildLicenseFileName(Type type)
        {
            return Path.Combine(RalvenorAppFolder.BuildFullCommonAppFolderName(), type.GUID.ToString("D").ToUpperInvariant() + ConstLicenseFileExtension);
        }

        public static string DateTimeToString(DateTime date)
        {
            return date.ToString(ConstDateFormat, CultureInfo.InvariantCulture);
        }

        public static DateTime StringToDateTime(string date)
        {
            return DateTime.ParseExact(date, ConstDateFormat, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
