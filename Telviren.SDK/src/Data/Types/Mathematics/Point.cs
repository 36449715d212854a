using Telviren.SDK.Interfaces.Math;

namespace Telviren.SDK.Data.Types.Mathematics
{
    /// <summary>
    /// Point in the plane that carries along the object it was made from.
    /// </summary>
    public class Point : IPoint
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public Point(double x, double y, object tag) : this(x, y)
        {
            Tag = tag;
        }

        /// <summary>
        /// Copies the other point's values and tag.
        /// </summary>
        public Point(Point point) : this(point.X, point.Y, point.Tag)
        {
            Z = point.Z;
        }

        public double X { get; private set; }

        public double Y { get; private set; }

        public double? Z { get; set; }

        /// <summary>
        /// The object this point stands for.
        /// </summary>
        public object Tag { get; set; }
    }
}
