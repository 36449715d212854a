// Stand-in for DotSpatial.Topology: FeatureType and Coordinate.
namespace DotSpatial.Topology
{
    public enum FeatureType
    {
        Unspecified,
        Point,
        Line,
        Polygon,
        MultiPoint
    }

    /// <summary>
    /// Holds only X and Y, where DotSpatial's Coordinate also carries Z.
    /// </summary>
    public class Coordinate
    {
        public Coordinate(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }
}
