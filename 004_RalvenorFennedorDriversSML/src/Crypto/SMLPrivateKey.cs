/*
 * Holds an ECDSA private scalar as unsigned big-endian bytes and exposes it as Base64 text.
 */
using Org.BouncyCastle.Utilities.Encoders;
using System.Text;


namespace Ralvenor.Fennedor.Drivers.SML.Crypto
{
    public class SMLPrivateKey
    {
        public byte[] D { get; set; }

        public string DBase64
        {
            get {
                return Encoding.ASCII.GetString(Base64.Encode(D));
            }
        }
    }
}
