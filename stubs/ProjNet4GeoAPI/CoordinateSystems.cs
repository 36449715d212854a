// Stand-in for ProjNet4GeoAPI (ProjNet.CoordinateSystems and .Transformations): GeoAPI-typed
// wrappers over ProjNET 2.0's coordinate systems and transformations.
extern alias PN2;
using GeoAPI.CoordinateSystems;
using GeoAPI.CoordinateSystems.Transformations;
using N = PN2::ProjNet.CoordinateSystems;

namespace ProjNet.CoordinateSystems
{
    public class CoordinateSystem : ICoordinateSystem
    {
        internal CoordinateSystem(N.CoordinateSystem inner) { Inner = inner; }

        internal N.CoordinateSystem Inner { get; private set; }
        public string Name { get { return Inner.Name; } }
        public string Authority { get { return Inner.Authority; } }
        public long AuthorityCode { get { return Inner.AuthorityCode; } }
        public string WKT { get { return Inner.WKT; } }
    }

    public class GeographicCoordinateSystem : CoordinateSystem, IGeographicCoordinateSystem
    {
        private GeographicCoordinateSystem(N.GeographicCoordinateSystem inner) : base(inner) { }

        /// <summary>WGS 84 in degrees, EPSG:4326.</summary>
        public static GeographicCoordinateSystem WGS84
        {
            get { return new GeographicCoordinateSystem(N.GeographicCoordinateSystem.WGS84); }
        }
    }

    public class ProjectedCoordinateSystem : CoordinateSystem, IProjectedCoordinateSystem
    {
        private ProjectedCoordinateSystem(N.ProjectedCoordinateSystem inner) : base(inner) { }

        /// <summary>UTM zone on WGS 84, EPSG:326zz in the north and 327zz in the south.</summary>
        public static ProjectedCoordinateSystem WGS84_UTM(int zone, bool zoneIsNorth)
        {
            return new ProjectedCoordinateSystem(N.ProjectedCoordinateSystem.WGS84_UTM(zone, zoneIsNorth));
        }
    }
}

namespace ProjNet.CoordinateSystems.Transformations
{
    using T = PN2::ProjNet.CoordinateSystems.Transformations;

    public class CoordinateTransformationFactory
    {
        /// <summary>A pair of systems ProjNET cannot relate throws.</summary>
        public ICoordinateTransformation CreateFromCoordinateSystems(ICoordinateSystem source, ICoordinateSystem target)
        {
            // Any ICoordinateSystem not made by this stub fails the cast with
            // InvalidCastException. ProjNet4GeoAPI instead accepts its own system classes of every
            // kind, for example those read from WKT.
            var inner = new T.CoordinateTransformationFactory().CreateFromCoordinateSystems(
                ((CoordinateSystem)source).Inner, ((CoordinateSystem)target).Inner);
            return new CoordinateTransformation(source, target, new MathTransform(inner.MathTransform));
        }
    }

    internal class CoordinateTransformation : ICoordinateTransformation
    {
        internal CoordinateTransformation(ICoordinateSystem source, ICoordinateSystem target, IMathTransform transform)
        {
            SourceCS = source; TargetCS = target; MathTransform = transform;
        }

        public ICoordinateSystem SourceCS { get; private set; }
        public ICoordinateSystem TargetCS { get; private set; }
        public IMathTransform MathTransform { get; private set; }
    }

    internal class MathTransform : IMathTransform
    {
        private readonly T.MathTransform _inner;

        internal MathTransform(T.MathTransform inner) { _inner = inner; }

        /// <summary>x, y (and z) in, the transformed point out.</summary>
        public double[] Transform(double[] point) { return _inner.Transform(point); }
    }
}
