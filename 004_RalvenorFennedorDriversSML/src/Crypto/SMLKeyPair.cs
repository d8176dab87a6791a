/*
 * Pairs an SMLPublicKey with its SMLPrivateKey, in the form GenerateKeyPair returns them.
 */
namespace Ralvenor.Fennedor.Drivers.SML.Crypto
{
    public class SMLKeyPair
    {
        public SMLPublicKey PublicKey { get; set; }

        public SMLPrivateKey PrivateKey { get; set; }
    }
}
