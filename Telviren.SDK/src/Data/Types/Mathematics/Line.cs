using Telviren.SDK.Interfaces.Math;

namespace Telviren.SDK.Data.Types.Mathematics
{
    /// <summary>
    /// The straight line through two points.
    /// </summary>
    public class Line : ILine
    {
        private readonly Point _a;
        private readonly Point _b;

        public Line(Point a, Point b)
        {
            _a = a;
            _b = b;
        }

        /// <summary>
        /// Infinite for a vertical line.
        /// </summary>
        public double Gradient
        {
            get { return (_b.Y - _a.Y) / (_b.X - _a.X); }
        }

        public double Intercept
        {
            get { return _a.Y - Gradient * _a.X; }
        }

        /// <summary>
        /// Distance from p to the line, measured square to it; when both points coincide, the
        /// distance to that point.
        /// </summary>
        public double PerpendiculaDistance(Point p)
        {
            double dx = _b.X - _a.X;
            double dy = _b.Y - _a.Y;
            double length = System.Math.Sqrt(dx * dx + dy * dy);
            if (length == 0)
            {
                return System.Math.Sqrt((p.X - _a.X) * (p.X - _a.X) + (p.Y - _a.Y) * (p.Y - _a.Y));
            }
            return System.Math.Abs(dx * (p.Y - _a.Y) - dy * (p.X - _a.X)) / length;
        }
    }
}
