using Telviren.SDK.Interfaces.Geometries;

namespace Telviren.SDK.Data.Internal
{
    /// <summary>
    /// SDK geometry whose SRID can be stamped after it was read.
    /// </summary>
    public interface IGeometryInternal : IGeometry
    {
        new int SRID { get; set; }
    }
}
