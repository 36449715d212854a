using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace Telviren.MovieMaker.Utils
{
    /// <summary>
    /// Reads a signed license file: &lt;license expiration="yyyy-MM-dd" machine="key"&gt; with
    /// &lt;modules&gt;&lt;module name="…"/&gt;&lt;/modules&gt; and an XML signature, checked as the SDK checks its
    /// own license.
    /// </summary>
    public static class LicenseReader
    {
        // The licenser's public key, the one that the SDK's license check uses.
        private const string PublicKey = "<RSAKeyValue>" +
            "<Modulus>zIwswFu8u/aa1EQq2YRcpzz0DT2hdGzURzBmFzCYSpuPCEwf/IbiLoHP3bmSZsnrPbch/rgCnBwoIxzhdQ5bvQ==</Modulus>" +
            "<Exponent>AQAB</Exponent>" +
            "</RSAKeyValue>";

        // SHA-256 of the license tool that ships with MovieMaker (a placeholder, as the keys are).
        private const string LicenseToolHash = "<LICENSE_TOOL_SHA256_PLACEHOLDER>";

        /// <summary>
        /// The license tool, beside the program.
        /// </summary>
        public static string LicenseTool
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LicenseTool.exe"); }
        }

        /// <summary>
        /// True when the license tool is there and its hash is the expected one.
        /// </summary>
        public static bool HasLicenseTool
        {
            get
            {
                if (!File.Exists(LicenseTool))
                {
                    return false;
                }
                using (var sha = SHA256.Create())
                {
                    return Convert.ToBase64String(sha.ComputeHash(File.ReadAllBytes(LicenseTool))) == LicenseToolHash;
                }
            }
        }

        /// <summary>
        /// This computer's key: a hash of its name and its network adapters' addresses.
        /// </summary>
        public static string MachineKey
        {
            get
            {
                var addresses = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(x => x.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Select(x => x.GetPhysicalAddress().ToString())
                    .Where(x => x.Length > 0)
                    .OrderBy(x => x);
                using (var sha = SHA1.Create())
                {
                    var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + string.Join("|", addresses)));
                    return string.Join("-", Enumerable.Range(0, 5).Select(i => BitConverter.ToString(hash, i * 4, 4).Replace("-", "")));
                }
            }
        }

        /// <summary>
        /// Reads and checks the license file.
        /// </summary>
        /// <exception cref="CorruptLicenseException">not a license, or its signature does not match</exception>
        /// <exception cref="ExpiredLicenseException">its expiration date has passed</exception>
        /// <exception cref="InvalidMachineKeyException">it is meant for another computer</exception>
        public static License ReadLicenseFromFile(string path)
        {
            var bytes = File.ReadAllBytes(path);
            var doc = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
            try
            {
                using (var stream = new MemoryStream(bytes))
                {
                    doc.Load(stream);
                }
            }
            catch (XmlException exception)
            {
                throw new CorruptLicenseException(exception.Message);
            }
            var root = doc.DocumentElement;
            if (root == null || root.Name != "license")
            {
                throw new CorruptLicenseException("The file is not a license");
            }

            DateTime? expiration = null;
            if (root.HasAttribute("expiration"))
            {
                DateTime date;
                if (!DateTime.TryParseExact(root.GetAttribute("expiration"), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                {
                    throw new CorruptLicenseException("The license's expiration date cannot be read");
                }
                if (DateTime.UtcNow.CompareTo(date) > 0)
                {
                    throw new ExpiredLicenseException(date);
                }
                expiration = date;
            }

            var namespaces = new XmlNamespaceManager(doc.NameTable);
            namespaces.AddNamespace("sig", SignedXml.XmlDsigNamespaceUrl);
            var signature = (XmlElement)doc.SelectSingleNode("//sig:Signature", namespaces);
            if (signature == null)
            {
                throw new CorruptLicenseException("The license is not signed");
            }
            bool valid;
            try
            {
                var signedXml = new SignedXml(doc);
                signedXml.LoadXml(signature);
                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(PublicKey);
                    valid = signedXml.CheckSignature(rsa);
                }
            }
            catch (CryptographicException)
            {
                valid = false;
            }
            if (!valid)
            {
                using (var sha = SHA256.Create())
                {
                    throw new CorruptLicenseException("The license's signature does not match", sha.ComputeHash(bytes));
                }
            }

            var machineKey = root.HasAttribute("machine") ? root.GetAttribute("machine") : MachineKey;
            if (machineKey != MachineKey)
            {
                throw new InvalidMachineKeyException(machineKey);
            }

            var modules = root.SelectNodes("modules/module/@name").Cast<XmlAttribute>().Select(x => x.Value);
            return new License(expiration, machineKey, modules);
        }
    }
}
