using System.IO;
using System.Xml;

namespace Telviren.SDK.Licensing
{
    internal static class License
    {
        /// <summary>
        /// Holds only the most recently supplied document; every overload replaces it.
        /// </summary>
        private static XmlDocument _license = null;

        /// <summary>
        /// Supplies the license document.
        /// </summary>
        /// <param name="licenseXml"></param>
        public static void SupplyLicense(XmlDocument licenseXml)
        {
            _license = licenseXml;
        }

        /// <summary>
        /// Loads the license document from a path.
        /// </summary>
        /// <param name="licensePath"></param>
        public static void SupplyLicense(string licensePath)
        {
            _license = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities that the document
            // refers to.
            _license.XmlResolver = null;
            _license.Load(licensePath);
        }

        /// <summary>
        /// Loads the license document from a stream.
        /// </summary>
        /// <param name="stream"></param>
        public static void SupplyLicense(Stream stream)
        {
            _license = new XmlDocument();
            _license.XmlResolver = null;
            _license.Load(stream);
        }

        /// <summary>
        /// Loads the license document from a file.
        /// </summary>
        /// <param name="licenseFile"></param>
        public static void SupplyLicense(FileInfo licenseFile)
        {
            _license = new XmlDocument();
            _license.XmlResolver = null;
            _license.Load(licenseFile.FullName);
        }
    }
}
