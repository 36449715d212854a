using System;

namespace Telviren.MovieMaker.Utils
{
    /// <summary>
    /// license of the key has been manipulated
    /// </summary>
    public class CorruptLicenseException : Exception
    {
        /// <summary>
        /// hash of the license
        /// </summary>
        public byte[] Hash { get; set; }

        /// <summary>
        /// Chains to the message-only constructor, then attaches the hash.
        /// </summary>
        public CorruptLicenseException(string message, byte[] hash) : this(message)
        {
            Hash = hash;
        }

        /// <summary>
        /// The Hash property stays null when this constructor is used.
        /// </summary>
        public CorruptLicenseException(string message) : base(message) {}
    }
}
