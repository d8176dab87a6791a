/*
 * Creates P-256 ECDSA key pairs, signs messages and verifies signatures. Keys and signatures are
 * passed as unsigned big-endian byte arrays in SMLPublicKey, SMLPrivateKey and SMLSig, not as
 * library key objects. Each method rebuilds the curve's domain parameters from the NIST named
 * curve, so the class keeps no state and calls can come in any order. Signing and verifying both
 * hash the message with SHA-256 first, so a signature checks only when both calls get the same
 * message bytes and matching keys.
 */
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.Utilities.Encoders;

using System.Security.Cryptography;


namespace Ralvenor.Fennedor.Drivers.SML.Crypto
{
    public class SMLCrypto
    {
        /// <summary>
        /// All three methods read this one curve name, so changing it changes the key and signature
        /// byte lengths together.
        /// </summary>
        private const string ConstCurveName = "P-256";

        public SMLCrypto()
        {
        }

        public SMLKeyPair GenerateKeyPair()
        {
            var ecParams = NistNamedCurves.GetByName(ConstCurveName);
            // Domain parameters are built from the named curve's own curve, generator, order,
            // cofactor and seed.
            var domainParams = new ECDomainParameters(ecParams.Curve, ecParams.G, ecParams.N, ecParams.H, ecParams.GetSeed());

            var kpgen = new ECKeyPairGenerator();
            kpgen.Init(new ECKeyGenerationParameters(domainParams, new SecureRandom()));
            var kp = kpgen.GenerateKeyPair();
            var pubKey = (ECPublicKeyParameters)kp.Public;
            var privKey = (ECPrivateKeyParameters)kp.Private;

            var smlPubKey = new SMLPublicKey();
            var smlPrivKey = new SMLPrivateKey();

            // GetEncoded writes each coordinate as a fixed-length field element, so X and Y always
            // have the curve's full byte width.
            smlPubKey.X = pubKey.Q.XCoord.GetEncoded();
            smlPubKey.Y = pubKey.Q.YCoord.GetEncoded();

            // ToByteArrayUnsigned drops leading zero bytes, so D can be shorter than the order
            // length; GetSignature reads it back as a positive number of any length.
            smlPrivKey.D = privKey.D.ToByteArrayUnsigned();

            var result = new SMLKeyPair();
            result.PublicKey = smlPubKey;
            result.PrivateKey = smlPrivKey;

            return result;
        }

        public SMLSig GetSignature(byte[] message, SMLPrivateKey privateKey)
        {
            // Sign 1 makes the bytes read as a positive big-endian number, so a leading byte of
            // 0x80 or more is not taken as negative.
            var bigNum = new BigInteger(1, privateKey.D);

            var ecParams = NistNamedCurves.GetByName(ConstCurveName);
            var domainParams = new ECDomainParameters(ecParams.Curve, ecParams.G, ecParams.N, ecParams.H, ecParams.GetSeed());
            
            var parameters = new ECPrivateKeyParameters(bigNum, domainParams);

            var signer = new ECDsaSigner();
            signer.Init(true, parameters);

            var hash = SHA256.Create().ComputeHash(message);
            // ECDsaSigner is given the 32-byte SHA-256 digest rather than the message, and returns
            // r in sig[0] and s in sig[1].
            var sig = signer.GenerateSignature(hash);

            var result = new SMLSig();
            // R and S are unsigned bytes, not DER, left-padded to the order length (32 bytes on
            // P-256).
            var sigLen = (ecParams.N.BitLength + 7) / 8;
            result.R = BigIntegers.AsUnsignedByteArray(sigLen, sig[0]);
            result.S = BigIntegers.AsUnsignedByteArray(sigLen, sig[1]);

            return result;
        }

        public bool VerifySignature(byte[] message, SMLPublicKey publicKey, SMLSig signature)
        {
            var ecParams = NistNamedCurves.GetByName(ConstCurveName);
            var domainParams = new ECDomainParameters(ecParams.Curve, ecParams.G, ecParams.N, ecParams.H, ecParams.GetSeed());

            // R and S are read as unsigned, so the zero padding added in GetSignature does not
            // change their values.
            var r = new BigInteger(1, signature.R);
            var s = new BigInteger(1, signature.S);

            var qx = new BigInteger(1, publicKey.X);
            var qy = new BigInteger(1, publicKey.Y);

            var q = new ECPublicKeyParameters(ecParams.Curve.CreatePoint(qx, qy), domainParams);

            var hash = SHA256.Create().ComputeHash(message);

            var verifier = new ECDsaSigner();
            verifier.Init(false, q);

            // A wrong key, message or signature makes this return false.
            return verifier.VerifySignature(hash, r, s);
        }
    }
}
