namespace Telviren.SDK.Interfaces.Geometries
{
    /// <summary>
    /// Single position.
    /// </summary>
    public interface IPoint : IGeometry
    {
    }

    /// <summary>
    /// Open or closed run of connected segments.
    /// </summary>
    public interface ILineString : IGeometry
    {
    }

    /// <summary>
    /// Closed line string whose first and last coordinates are equal.
    /// </summary>
    public interface ILinearRing : ILineString
    {
    }

    /// <summary>
    /// Area bounded by a ring; Coordinates lists the outer ring first.
    /// </summary>
    public interface IPolygon : IGeometry
    {
    }

    /// <summary>
    /// Geometry made up of line strings.
    /// </summary>
    public interface IMultiLineString : IGeometryCollection
    {
    }
}
