/*
 * Holds a signature as separate R and S byte arrays and computes their joined form and Base64
 * strings on demand, so both must be set first.
 */
using System;

namespace Ralvenor.Fennedor.Drivers.SML.Crypto
{
    public class SMLSig
    {
        public byte[] R { get; set; }

        public byte[] S { get; set; }

        public byte[] RS
        {
            get
            {
                // Copies R then S into a new array, so 32-byte parts give 64 bytes with S at index
                // 32, and editing the result leaves R and S unchanged.
                byte[] tmp = new byte[R.Length + S.Length];
                Array.Copy(R, tmp, R.Length);
                Array.Copy(S, 0, tmp, R.Length, S.Length);
                return tmp;
            }
        }

        public string RBase64
        {
            get { return System.Text.Encoding.ASCII.GetString(Org.BouncyCastle.Utilities.Encoders.Base64.Encode(R)); }
        }

        public string SBase64
        {
            get { return System.Text.Encoding.ASCII.GetString(Org.BouncyCastle.Utilities.Encoders.Base64.Encode(S)); }
        }
    }
}
