/*
 * Carries a registration from its start to its unlock. CreateRegistrationDataAndKeyFiles writes
 * the user's data and an encrypted key marked unregistered. GetRequestCodeAsString gives the
 * number derived from this host and the application GUID. UpdateKeyFileSetRegisteredV2 checks an
 * unlock code against that number and rewrites the key as registered. RalvenorRegistrationChecker
 * later reads the same files, so the host id, uppercased GUID and count stored here must match
 * what is passed to it.
 */
using GalaSoft.MvvmLight.Command;
using Ralvenor.Fennedor.Libraries.Providers.Registration.Helpers;
using Ralvenor.Fennedor.Libraries.Providers.Registration.Model;
using Ralvenor.Fennedor.Libraries.Providers.Registration.View;
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Ralvenor.Fennedor.Libraries.Providers.Registration
{
    internal class RalvenorRegistrationUpdator
    {
        private string _registrationFilesPath;
        private RalvenorRegistrationFile _fileHandler;

        public RalvenorRegistrationUpdator(string registrationFilesPath)
        {
            _registrationFilesPath = registrationFilesPath;
            _fileHandler = new RalvenorRegistrationFile(_registrationFilesPath);
        }

        internal void CreateRegistrationDataAndKeyFiles(RalvenorRegistrationData registrationData, string applicationGUID, int maxNumberOfRegistrations)
        {
            _fileHandler.CreateDirectoryIfNotExisting();

            _fileHandler.WriteRegistrationDataFile(registrationData);

            // The key is bound to the host id held in the data object, and the GUID is uppercased
            // so the later case-insensitive checks match.
            RalvenorRegistrationKeyTransferData registrationKeyTranferData = new RalvenorRegistrationKeyTransferData()
            {
                RegistratedForHostId = registrationData.HostId,
                ApplicationGUID = applicationGUID.ToUpper(),
                MaxNumberOfRegistrations = maxNumberOfRegistrations,
                IsRegistrated = false,
            };

            RalvenorRegistrationKey registrationKey = new RalvenorRegistrationKey()
            {
                KeyValue = RalvenorRegistrationKeyTransferData.EncryptRegistrationKey(registrationKeyTranferData)
            };
            _fileHandler.WriteRegistrationKeyFile(registrationKey);
        }
        
        internal RalvenorRegistrationData GetRegistrationData()
        {
            return _fileHandler.ReadRegistrationDataFile();
        }

        internal bool UpdateKeyFileSetRegisteredV2(
            long unlockCode, 
            string applicationGUID,
            int maxNumberOfRegistrations)
        {
            RalvenorRegistrationKey registrationKey = _fileHandler.ReadRegistrationKeyFile();
            if (registrationKey == null)
            {
                return false;
            }

            string keyContent = string.Empty;
            // On any mismatch the method returns false and leaves the key file as it was.
            if (!UpdateKeyStringSetRegistered(registrationKey.KeyValue, unlockCode, applicationGUID, maxNumberOfRegistrations, out keyContent))
            {
                return false;
            }

            registrationKey.KeyValue = keyContent;
            _fileHandler.WriteRegistrationKeyFile(registrationKey);

            return true;
        }


        /// <summary>
        /// Only the key file is consulted, so a data file with no key does not count as in
        /// progress.
        /// </summary>
        internal bool CheckIsRegistrationInProgress()
        {
            return _fileHandler.ReadRegistrationKeyFile() != null;
        }

        internal string GetRequestCodeAsString(string applicationGUID)
        {
            // "N0" with "-" as the group separator prints the digits in groups of three, for
            // example 1234567 as 1-234-567.
            System.Globalization.NumberFormatInfo numberInfo = new System.Globalization.NumberFormatInfo()
            {
                NumberGroupSeparator = "-",
            };
            string requestCodeString = GetRequestCodeAsLong(applicationGUID).ToString("N0", numberInfo);

            return requestCodeString;
        }


        /// <summary>
        /// use uint64 to long
        /// long.MaxValue: 9223372036854775807
        /// ulong.Value  : 18446744073709551615
        /// </summary>
        public ulong GetRequestCodeAsLong(string applicationGUID)
        {
            ulong hostIdAsLong = RalvenorHostIdCreator.GetHostId();
            ulong restNumber = this.GetSomeNumbersFromString(applicationGUID);

            // Halving the host id leaves room for the added part. Half of ulong.MaxValue plus at
            // most 999,999,999,999 stays below ulong.MaxValue, so the sum can't overflow. For
            // example, host id 10 with digits 123 gives 5 + 123 = 128.
            return (hostIdAsLong / 2) + restNumber;
        }

        private ulong GetSomeNumbersFromString(string guidString)
        {
            const int numberOfDigits = 12;

            // Keeps at most the first 12 digit characters in order, for example "a1b2-c3" gives
            // "123".
            var digits = new string(guidString.Where(char.IsDigit).Take(numberOfDigits).ToArray()); //get first "n" digits found
            ulong x = 1234567UL;
            // A GUID without digits yields an empty string, which fails to parse, and TryParse
            // then sets x to 0.
            ulong.TryParse(digits, out x);

            return x;
        }


        private bool UpdateKeyStringSetRegistered(
            string inputString, 
            long unlockCode,
            string applicationGUID, 
            int maxNumberOfRegistrations,
            out string updatedString)
        {
            RalvenorRegistrationKeyTransferData keyData = RalvenorRegistrationKeyTransferData.DecryptRegistrationKey(inputString);

            ulong currHostId = RalvenorHostIdCreator.GetHostId();
            if (currHostId != keyData.RegistratedForHostId)
            {
                updatedString = inputString;
                return false;
            }

            if (applicationGUID.ToUpper() != keyData.ApplicationGUID?.ToUpper())
            {
                updatedString = inputString;
                return false;
            }

            // The expected code is recomputed from this machine's request code and the requested
            // count, so an unlock code issued for another host, GUID or count fails here.
            long testcode = UnlockCodeHelper.GetUnlockCodeFor(this.GetRequestCodeAsLong(applicationGUID), maxNumberOfRegistrations, UnlockCodeHelper.CalcVersionType.Version3);
            if (testcode != unlockCode)
            {
                updatedString = inputString;
                return false;
            }

            keyData.IsRegistrated = true;
            // This sets the same value that was just verified.
            keyData.RegistratedForHostId = currHostId;
            keyData.ApplicationGUID = applicationGUID.ToUpper();
            keyData.MaxNumberOfRegistrations = maxNumberOfRegistrations;

            updatedString = RalvenorRegistrationKeyTransferData.EncryptRegistrationKey(keyData);

            return true;
        }
    }
}
