/*
 * Exception for a coordinate system the code cannot translate from, identified by its srid.
 */
using System;

namespace Telviren.SDK.Data.Exceptions
{
    public class NotSupportedCoordinateSystemException : Exception
    {
        /// <summary>
        /// The message ends with the srid, so 4326 gives "...coordinate system: 4326".
        /// </summary>
        public NotSupportedCoordinateSystemException(int srid) : base("Cannot translate from coordinate system: " + srid)
        {
        }
    }
}
