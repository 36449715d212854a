// Stand-in for NetTopologySuite 1.x (NetTopologySuite.Simplify, NetTopologySuite.Operation.Buffer):
// line simplification and buffering, done by NetTopologySuite 2.x.
extern alias NTS2;
using GeoAPI.Geometries;

namespace NetTopologySuite.Simplify
{
    public static class DouglasPeuckerSimplifier
    {
        /// <summary>Drops vertices closer than the tolerance to the simplified line.</summary>
        public static IGeometry Simplify(IGeometry geometry, double distanceTolerance)
        {
            var g = NTS2::NetTopologySuite.Simplify.DouglasPeuckerSimplifier.Simplify(Nts2.To(geometry), distanceTolerance);
            return Nts2.From(g, geometry.Factory);
        }
    }
}

namespace NetTopologySuite.Operation.Buffer
{
    public static class BufferOp
    {
        public static IGeometry Buffer(IGeometry geometry, double distance)
        {
            return geometry.Buffer(distance);
        }
    }
}
