/*
 * Checks that some loaded assembly can prove its identity by signing a random challenge. Validate
 * walks the current AppDomain's assemblies in turn, stopping at the first class named
 * IdentityVerifier that has a public parameterless constructor and a public SignSecret method. It
 * creates that class, passes SignSecret fresh random bytes, and checks the returned signature
 * against an embedded RSA public key with SHA-1. If no such type is found or the check fails, an
 * Exception is thrown; otherwise the method returns normally.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;

namespace Telviren.SDK.Licensing
{
    internal class InternalSDKIdentityValidator
    {
        public static void Validate()
        {
            Type sdkIdentityVerifier = null;
            foreach (var assm in AppDomain.CurrentDomain.GetAssemblies())
            {
                try
                {
                    sdkIdentityVerifier = assm.GetTypes().FirstOrDefault(x => x.Name == "IdentityVerifier" && x.IsClass && x.GetConstructor(Type.EmptyTypes) != null && x.GetMethod("SignSecret") != null);
                    if (sdkIdentityVerifier != null)
                        break;
                }
                catch(ReflectionTypeLoadException fallback)
                {
                    // Each loader exception from an assembly whose types can't all load is written
                    // to the console, and the scan moves on to the next assembly.
                    Console.WriteLine("ERROR: {0}", string.Join("-----------\r\n", fallback.LoaderExceptions.Select(x=>x.ToString()).ToArray()));
                }
            }

            if (sdkIdentityVerifier == null)
                throw new Exception("You are not authorized to use this SDK assembly.");

            var instantiatedVerifier = Activator.CreateInstance(sdkIdentityVerifier);
            // 1024/8 gives a 128-byte challenge, newly random on every call.
            var secret = new byte[1024/8];
            using (var rng = new RNGCryptoServiceProvider())
                rng.GetBytes(secret);
            // The cast requires SignSecret to return a byte array; any other return type throws
            // InvalidCastException.
            var signed = (byte[])sdkIdentityVerifier.GetMethod("SignSecret").Invoke(instantiatedVerifier, new object[] { secret });
            
            using (var verifier = new RSACryptoServiceProvider())
            {
                verifier.FromXmlString("<RSAKeyValue><Modulus>m06zKN5NWy5llSERIng6cC7NT4qk4boEttO2PRQGs8kNPVPehfLU26NBWQwsOsB4Ebzwu3i2TjLHWfgDX/HcB9GxvN1uCC9H/jFzffCgYW0IbBcsCQpUFvqIC+FDdjfl99pcxICEFWFLKCHKGNtmuPPwzquiS/U7zKtPoXc9Tk5aC9RC2h6zfB8ovBJcq/gV2fbMlq3lijn5QT9BzicpzIfe3NGxNvoFTe3UbyI3q6GmdVO2n9rlZTcnBNCoH9R0f11BAYjVrkCTHvaPWiVU9ldOcSu0plmKsrxtzaDiQargZnAAxwvFHnYbm+yBuNAAwJ5XpflWLGKeLTE7QTWUgU67idjRRbYVEwSCXHPtA/P6cNYLEK6tUQJDPg9TcSUGrH86Bt9p06RBNRyAZ1a5EwkQA8Cwuxd83uew4S+/7xGNRHxJwhnBTapvkmnSAPydY5LKAhrJVzurmPPVYXBJ2h0nrFuwCIE7fjzGo3OQyvLB7F4AkXT9WGyfJJIztuvMFse+BViDg1r6nIqewfD+e9MXx8qVL8mFbRV7p3dTWv+UYtmoYCbpkJNVPO1RAU0OaSMY5oQyiMH0j+jLvgmM840aU238DyIv2CAIVCQPQAvEeo2GN9LrChr0S9lIvqn5Md8/MNdwQVktlbp50HcT5FA1i5agRD4ZTY+2Di9+G/0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>");

                // The SHA-1 hash of the same secret is checked against the signature, so the
                // signer must use the matching private key and SHA-1.
                if (!verifier.VerifyData(secret, new SHA1CryptoServiceProvider(), signed))
                    throw new Exception("You are not authorized to use this SDK assembly.");
            }
        }
    }
}
