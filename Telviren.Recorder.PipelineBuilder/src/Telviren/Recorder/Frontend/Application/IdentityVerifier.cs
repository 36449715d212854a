namespace Telviren.Recorder.Frontend.Application
{
    using System.Security.Cryptography;

    /// <summary>
    /// Signs a secret to send to the authentication server.
    /// </summary>
    public class IdentityVerifier
    {
        /// <summary>
        /// Signs the secret.
        /// </summary>
        /// <returns>The signed secret.</returns>
        /// <param name="secret">The byte array to sign.</param>
        public byte[] SignSecret(byte[] secret)
        {
            var publicKey = "<RSAKeyValue><Modulus>YOUR_MODULUS</Modulus><Exponent>YOUR_EXPONENT</Exponent><P>YOUR_P</P><Q>YOUR_Q</Q><DP>YOUR_DP</DP><DQ>YOUR_DQ</DQ><InverseQ>YOUR_INVERSE_Q</InverseQ><D>YOUR_D</D></RSAKeyValue>";

            using (var csp = new RSACryptoServiceProvider())
            {
                // FromXmlString loads every RSA parameter in the string, including the private
                // ones that signing needs.
                csp.FromXmlString(publicKey);
                // SignData computes a SHA-1 hash of the secret and signs that hash.
                return csp.SignData(secret, new SHA1CryptoServiceProvider());
            }
        }
    }
}
