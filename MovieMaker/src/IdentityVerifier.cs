/*
 * Computes an RSA signature over a caller-supplied byte array using a key pair embedded in the
 * code. SignSecret builds the key as the XML text that FromXmlString reads and loads it into a new
 * provider. It then hashes the input with SHA-1 and signs that hash.
 */
using System.Security.Cryptography;

namespace MovieMaker
{
    public class IdentityVerifier
    {
        public byte[] SignSecret(byte[] secret)
        {
            using (var RSAalg = new RSACryptoServiceProvider())
            {
                var modulus = "<RSA_MODULUS_PLACEHOLDER>";
                var exponent = "<RSA_EXPONENT_PLACEHOLDER>";
                var p = "<RSA_P_PLACEHOLDER>";
                var q = "<RSA_Q_PLACEHOLDER>";
                var dp = "<RSA_DP_PLACEHOLDER>";
                var dq = "<RSA_DQ_PLACEHOLDER>";
                var qinv = "<RSA_INVERSEQ_PLACEHOLDER>";
                var d = "<RSA_D_PLACEHOLDER>";

                var paraText = "<RSAKeyValue>" +
                               "<Modulus>" + modulus + "</Modulus>" +
                               "<Exponent>" + exponent + "</Exponent>" +
                               "<P>" + p + "</P>" +
                               "<Q>" + q + "</Q>" +
                               "<DP>" + dp + "</DP>" +
                               "<DQ>" + dq + "</DQ>" +
                               "<InverseQ>" + qinv + "</InverseQ>" +
                               "<D>" + d + "</D>" +
                               "</RSAKeyValue>";

                // The private elements P through D must be present, because SignData needs the
                // private key.
                RSAalg.FromXmlString(paraText);
                // SignData computes the SHA-1 digest of the whole array and signs it with PKCS#1
                // v1.5 padding, so an empty array still yields a signature.
                var signedBytes = RSAalg.SignData(secret, new SHA1CryptoServiceProvider());
                return signedBytes;
            }
        }
    }
}
