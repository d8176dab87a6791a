/*
 * Carries the registration state of one machine and application, and converts it to and from an
 * encrypted, XML-serialized key string through EncryptionHelper.
 */
using Ralvenor.Fennedor.Libraries.Providers.Registration.Helpers;

namespace Ralvenor.Fennedor.Libraries.Providers.Registration.Model
{
    public class RalvenorRegistrationKeyTransferData
    {
        public ulong RegistratedForHostId { get; set; }

        public bool IsRegistrated { get; set; }

        public string ApplicationGUID { get; set; }

        /// <summary>
        /// This stays -1 unless the creator sets it. The checker compares it exactly with the count
        /// the caller passes.
        /// </summary>
        public int MaxNumberOfRegistrations { get; set; } = -1;

        internal static RalvenorRegistrationKeyTransferData DecryptRegistrationKey(string keyvalue)
        {
            return EncryptionHelper.DecryptXmlSerializedObject<RalvenorRegistrationKeyTransferData>(keyvalue, "");
        }

        /// <summary>
        /// The string returned here is what RalvenorRegistrationKey.KeyValue holds and what
        /// DecryptRegistrationKey expects back.
        /// </summary>
        internal static string EncryptRegistrationKey(RalvenorRegistrationKeyTransferData data)
        {
            return EncryptionHelper.EncryptXmlSerializedObject<RalvenorRegistrationKeyTransferData>(data, Private_SecretKey_DontGoogle());

            string Private_SecretKey_DontGoogle()
            {
                string key = "<REGISTRATION_ENCRYPTION_KEY>";
                return key;
            }
        }
    }
}
