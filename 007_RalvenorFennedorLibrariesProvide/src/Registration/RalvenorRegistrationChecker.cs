/*
 * Decides whether the running application still has to be registered on this machine. A license
 * that needs no registration returns false at once. Otherwise the data file and the key file must
 * both be readable. The key is then decrypted and must be marked registered and match this host,
 * the application GUID and the registration count. Any failed step reports the registration as
 * pending.
 */
using Ralvenor.Fennedor.Libraries.Providers.License;
using Ralvenor.Fennedor.Libraries.Providers.Registration.Helpers;
using Ralvenor.Fennedor.Libraries.Providers.Registration.Model;
using System;

namespace Ralvenor.Fennedor.Libraries.Providers.Registration
{
    public class RalvenorRegistrationChecker
    {
        private RalvenorLicenseValue _licenseData;
        private string _registrationFilesPath;
        private RalvenorRegistrationFile _fileHandler;

        public RalvenorRegistrationChecker(RalvenorLicenseValue licenseData, string registrationFilesPath)
        {
            _licenseData = licenseData;
            _registrationFilesPath = registrationFilesPath;
            _fileHandler = new RalvenorRegistrationFile(_registrationFilesPath);
        }


        public bool CheckIsRegistrationPendingV2(string applicationGUID, int maxNumberOfRegistrations)
        {
            if (_licenseData.RegistrationRequired == RalvenorLicenseProvider.LicenseRegistrationRequired.no)
            {
                return false;
            }

            RalvenorRegistrationData registrationData = _fileHandler.ReadRegistrationDataFile();
            // A file that is missing and a file that can't be parsed both arrive as null, so
            // either one counts as pending.
            if (registrationData == null)
            {
                return true;
            }

            RalvenorRegistrationKey registrationKey = _fileHandler.ReadRegistrationKeyFile();
            if (registrationKey == null)
            {
                return true;
            }

            ulong currHostId = RalvenorHostIdCreator.GetHostId();
            bool result = CheckIsRegistrationPending(currHostId, applicationGUID, registrationKey, maxNumberOfRegistrations);

            return result;
        }

        private bool CheckIsRegistrationPending(
            ulong currentHostId, 
            string applicationGUID, 
            RalvenorRegistrationKey registrationKey,
            int maxNumberOfRegistrations)
        {
            RalvenorRegistrationKeyTransferData unecryptedData = RalvenorRegistrationKeyTransferData.DecryptRegistrationKey(registrationKey.KeyValue);
            
            if (!unecryptedData.IsRegistrated)
            {
                return true;
            }

            if (currentHostId != unecryptedData.RegistratedForHostId)
            {
                return true;
            }

            // The GUIDs are compared without regard to case by uppercasing both. A key without a
            // GUID gives null on the right side, so it never matches.
            if (applicationGUID.ToUpper() != unecryptedData.ApplicationGUID?.ToUpper())
            {
                return true;
            }

            // The count has to be the same value stored at registration. For example, a key issued
            // for 5 checked against 3 is pending again.
            if (maxNumberOfRegistrations != unecryptedData.MaxNumberOfRegistrations)
            {
                return true;
            }
            
            return false;
        }
    }
}
