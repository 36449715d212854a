/*
 * Mutable record of a name, a .NET type and an internal type string.
 */
using System;


namespace Telviren.SDK.Data.IO.SpatialDbLayer.SpatiaLite
{
    public class AttributeType
    {
        public string Name { get; set; }
        public System.Type External { get; set; }
        public string Internal { get; set; }
    }
}
