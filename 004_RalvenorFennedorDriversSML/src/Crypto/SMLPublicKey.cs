/*
 * Holds a public key as separate X and Y byte arrays and derives their joined form and Base64 text
 * on each read, so both must be set first.
 */
using System;

namespace Ralvenor.Fennedor.Drivers.SML.Crypto
{
    public class SMLPublicKey
    {
        public byte[] X { get; set; }

        public byte[] Y { get; set; }

        public byte[] XY
        {
            get
            {
                // Builds a new array on each read, X then Y: for example, 32-byte parts give 64
                // bytes with Y starting at index 32.
                byte[] tmp = new byte[X.Length + Y.Length];
                Array.Copy(X, tmp, X.Length);
                Array.Copy(Y, 0, tmp, X.Length, Y.Length);
                return tmp;
            }
        }

        public string XBase64
        {
            // Base64 output contains only ASCII characters, so ASCII decoding keeps it unchanged.
            get { return System.Text.Encoding.ASCII.GetString(Org.BouncyCastle.Utilities.Encoders.Base64.Encode(X)); }
        }

        public string YBase64
        {
            get { return System.Text.Encoding.ASCII.GetString(Org.BouncyCastle.Utilities.Encoders.Base64.Encode(Y)); }
        }

    }
}
