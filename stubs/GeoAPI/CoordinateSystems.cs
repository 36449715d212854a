// Stand-in for GeoAPI (GeoAPI.CoordinateSystems): the coordinate-system and transformation
// interfaces that ProjNet4GeoAPI's stand-in implements.
namespace GeoAPI.CoordinateSystems
{
    /// <summary>
    /// Declares only four members; GeoAPI's ICoordinateSystem also has Dimension, GetAxis, others.
    /// </summary>
    public interface ICoordinateSystem
    {
        string Name { get; }
        string Authority { get; }
        long AuthorityCode { get; }
        string WKT { get; }
    }

    public interface IGeographicCoordinateSystem : ICoordinateSystem { }

    public interface IProjectedCoordinateSystem : ICoordinateSystem { }
}

namespace GeoAPI.CoordinateSystems.Transformations
{
    public interface IMathTransform
    {
        double[] Transform(double[] point);
    }

    public interface ICoordinateTransformation
    {
        ICoordinateSystem SourceCS { get; }
        ICoordinateSystem TargetCS { get; }
        IMathTransform MathTransform { get; }
    }
}
