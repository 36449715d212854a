/*
 * Exception that always carries the same fixed message and no inner exception.
 */
using System;

namespace Telviren.SDK.Data.Exceptions
{
    public class GeometryParsingException : Exception
    {
        public GeometryParsingException():base("Error parsing geometry")
        {
            
        }
    }
}
