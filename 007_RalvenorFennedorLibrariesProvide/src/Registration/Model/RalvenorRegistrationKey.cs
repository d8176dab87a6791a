/*
 * Wraps the encrypted key string stored in the registration key file.
 */
namespace Ralvenor.Fennedor.Libraries.Providers.Registration.Model
{
    public class RalvenorRegistrationKey
    {
        public string KeyValue { get; set; }
    }
}
