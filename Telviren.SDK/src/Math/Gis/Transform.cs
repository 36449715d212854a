namespace Telviren.SDK.Math.Gis
{
    /// <summary>
    /// Coordinate conversions. Angles are in degrees, lengths in meters; an ellipsoid is given by
    /// its semi-major axis a and inverse flattening invf (WGS84: 6378137, 298.257223563).
    /// </summary>
    public static class Transform
    {
        /// <summary>
        /// East, north and up of a point, in meters, in the local tangent plane at the reference
        /// point (lat0, lon0, h0): both go to earth-centred coordinates and their difference is
        /// turned into the reference point's east-north-up axes.
        /// </summary>
        public static void geographic2enu(double lat0, double lon0, double h0, double lat, double lon, double h,
            double a, double invf, ref double east, ref double north, ref double up)
        {
            double x0 = 0, y0 = 0, z0 = 0, x = 0, y = 0, z = 0;
            geographic2ecef(lat0, lon0, h0, a, invf, ref x0, ref y0, ref z0);
            geographic2ecef(lat, lon, h, a, invf, ref x, ref y, ref z);

            double dx = x - x0, dy = y - y0, dz = z - z0;
            double sinPhi = System.Math.Sin(Calculations.ToRadians(lat0));
            double cosPhi = System.Math.Cos(Calculations.ToRadians(lat0));
            double sinLambda = System.Math.Sin(Calculations.ToRadians(lon0));
            double cosLambda = System.Math.Cos(Calculations.ToRadians(lon0));

            east = -sinLambda * dx + cosLambda * dy;
            north = -sinPhi * cosLambda * dx - sinPhi * sinLambda * dy + cosPhi * dz;
            up = cosPhi * cosLambda * dx + cosPhi * sinLambda * dy + sinPhi * dz;
        }

        /// <summary>
        /// Dutch RD (Rijksdriehoek, EPSG:28992) to ETRS89 latitude and longitude, by the
        /// published approximation series of Schreutelkamp and Strang van Hees (2001), good to
        /// about a meter in the Netherlands. y is the RD northing and x the easting. The height is
        /// carried over unchanged: without a geoid model NAP heights stay NAP heights.
        /// </summary>
        public static void rd2etrs(double y, double x, double h, ref double lat, ref double lon, ref double alt)
        {
            double dx = (x - 155000.0) * 1e-5;
            double dy = (y - 463000.0) * 1e-5;

            double sumLat = 0;
            foreach (var k in RD_LAT)
            {
                sumLat += k[2] * System.Math.Pow(dx, k[0]) * System.Math.Pow(dy, k[1]);
            }
            double sumLon = 0;
            foreach (var l in RD_LON)
            {
                sumLon += l[2] * System.Math.Pow(dx, l[0]) * System.Math.Pow(dy, l[1]);
            }

            lat = 52.15517440 + sumLat / 3600.0;
            lon = 5.38720621 + sumLon / 3600.0;
            alt = h;
        }

        /// <summary>
        /// Terms {p, q, K} of the latitude series: K * dx^p * dy^q arc seconds.
        /// </summary>
        private static readonly double[][] RD_LAT =
        {
            new[] { 0, 1, 3235.65389 }, new[] { 2, 0, -32.58297 }, new[] { 0, 2, -0.24750 },
            new[] { 2, 1, -0.84978 }, new[] { 0, 3, -0.06550 }, new[] { 2, 2, -0.01709 },
            new[] { 1, 0, -0.00738 }, new[] { 4, 0, 0.00530 }, new[] { 2, 3, -0.00039 },
            new[] { 4, 1, 0.00033 }, new[] { 1, 1, -0.00012 }
        };

        /// <summary>
        /// Terms {p, q, L} of the longitude series.
        /// </summary>
        private static readonly double[][] RD_LON =
        {
            new[] { 1, 0, 5260.52916 }, new[] { 1, 1, 105.94684 }, new[] { 1, 2, 2.45656 },
            new[] { 3, 0, -0.81885 }, new[] { 1, 3, 0.05594 }, new[] { 3, 1, -0.05607 },
            new[] { 0, 1, 0.01199 }, new[] { 3, 2, -0.00256 }, new[] { 1, 4, 0.00128 },
            new[] { 0, 2, 0.00022 }, new[] { 2, 0, -0.00022 }, new[] { 5, 0, 0.00026 }
        };

        internal static void geographic2ecef(double lat, double lon, double h, double a, double invf,
            ref double x, ref double y, ref double z)
        {
            double e2 = EccentricitySquared(invf);
            double phi = Calculations.ToRadians(lat);
            double lambda = Calculations.ToRadians(lon);
            double n = a / System.Math.Sqrt(1 - e2 * System.Math.Sin(phi) * System.Math.Sin(phi));

            x = (n + h) * System.Math.Cos(phi) * System.Math.Cos(lambda);
            y = (n + h) * System.Math.Cos(phi) * System.Math.Sin(lambda);
            z = (n * (1 - e2) + h) * System.Math.Sin(phi);
        }

        /// <summary>
        /// Inverse of geographic2ecef, by fixed-point iteration on the latitude.
        /// </summary>
        internal static void ecef2geographic(double x, double y, double z, double a, double invf,
            ref double lat, ref double lon, ref double h)
        {
            double e2 = EccentricitySquared(invf);
            double p = System.Math.Sqrt(x * x + y * y);
            double phi = System.Math.Atan2(z, p * (1 - e2));
            double height = 0;
            for (int i = 0; i != 10; i++)
            {
                double n = a / System.Math.Sqrt(1 - e2 * System.Math.Sin(phi) * System.Math.Sin(phi));
                height = p / System.Math.Cos(phi) - n;
                phi = System.Math.Atan2(z, p * (1 - e2 * n / (n + height)));
            }

            lat = Calculations.ToDegrees(phi);
            lon = Calculations.ToDegrees(System.Math.Atan2(y, x));
            h = height;
        }

        private static double EccentricitySquared(double invf)
        {
            double f = 1 / invf;
            return f * (2 - f);
        }
    }
}
