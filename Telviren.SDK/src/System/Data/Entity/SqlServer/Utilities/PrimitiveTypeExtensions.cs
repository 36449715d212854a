/*
 * Adds an IsSpatialType extension to PrimitiveType that tests whether its kind lies in a fixed
 * range.
 */
namespace System.Data.Entity.SqlServer.Utilities
{
    using System.Data.Entity.Core.Metadata.Edm;

    internal static class PrimitiveTypeExtensions
    {
        internal static bool IsSpatialType(this PrimitiveType type)
        {
            PrimitiveTypeKind typeKind = type.PrimitiveTypeKind;
            // The test includes both ends and depends on the numeric order of PrimitiveTypeKind
            // members.
            return (typeKind >= PrimitiveTypeKind.Geometry) && (typeKind <= PrimitiveTypeKind.GeographyCollection);
        }
    }
}
