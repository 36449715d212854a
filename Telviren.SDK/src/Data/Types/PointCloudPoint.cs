using Telviren.SDK.Interfaces.Geometries;

namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// Point of a point cloud with its colour channels.
    /// </summary>
    public class PointCloudPoint : Internal.Layer.Point
    {
        public PointCloudPoint(double x, double y, double z, int r, int g, int b, int a)
            : base(new GeoAPI.Geometries.Coordinate(x, y, z))
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public int A { get; set; }
        public int R { get; set; }
        public int G { get; set; }
        public int B { get; set; }
    }

    /// <summary>
    /// Plain coordinate, used for the corners of a point cloud's bounding box.
    /// </summary>
    public class PointCloudCoordinate : ICoordinate
    {
        public PointCloudCoordinate(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
