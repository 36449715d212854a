using OpenTK;

namespace Telviren.SDK.Math.Gis
{
    /// <summary>
    /// Distances, bearings and destinations on the sphere. Positions are vectors of longitude (X)
    /// and latitude (Y) in degrees, distances are in meters, bearings in degrees clockwise from
    /// north.
    /// </summary>
    public static class Calculations
    {
        public static double ToDegrees(double radians)
        {
            return radians * 180.0 / System.Math.PI;
        }

        internal static double ToRadians(double degrees)
        {
            return degrees * System.Math.PI / 180.0;
        }

        public static double GetDistance(Vector2d from, Vector2d to)
        {
            return CalculationsDistance.Distance(from.Y, from.X, to.Y, to.X);
        }

        public static double GetAzimuth(Vector2d from, Vector2d to)
        {
            return ToDegrees(CalculationsAzimuth.Azimuth(from.Y, from.X, to.Y, to.X));
        }

        /// <summary>
        /// The point reached from start by going distance meters along the great circle that
        /// leaves it at bearing degrees.
        /// </summary>
        public static Vector2d GetLocation(Vector2d start, double bearing, double distance)
        {
            double phi1 = ToRadians(start.Y);
            double lambda1 = ToRadians(start.X);
            double theta = ToRadians(bearing);
            double delta = distance / CalculationsDistance.EarthRadius;

            double phi2 = System.Math.Asin(System.Math.Sin(phi1) * System.Math.Cos(delta)
                + System.Math.Cos(phi1) * System.Math.Sin(delta) * System.Math.Cos(theta));
            double lambda2 = lambda1 + System.Math.Atan2(System.Math.Sin(theta) * System.Math.Sin(delta) * System.Math.Cos(phi1),
                System.Math.Cos(delta) - System.Math.Sin(phi1) * System.Math.Sin(phi2));

            return new Vector2d(ToDegrees(lambda2), ToDegrees(phi2));
        }
    }
}
