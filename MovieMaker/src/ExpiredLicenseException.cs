/*
 * Exception that carries a license's expiration date, which its only constructor sets.
 */
using System;

namespace Telviren.MovieMaker.Utils
{
    public class ExpiredLicenseException : Exception
    {
        /// <summary>
        /// expiration date of the license
        /// </summary>
        public DateTime ExpirationDate { get; set; }

        public ExpiredLicenseException(DateTime expirationDate)
        {
            ExpirationDate = expirationDate;
        }
    }
}
