namespace Telviren.SDK.Math.Gis
{
    public static class CalculationsDistance
    {
        /// <summary>
        /// Mean earth radius in meters, for the sphere that distances, bearings and destinations
        /// are computed on.
        /// </summary>
        internal const double EarthRadius = 6371000.0;

        /// <summary>
        /// Great-circle distance in meters between two points given in degrees (haversine
        /// formula on a sphere of radius EarthRadius).
        /// </summary>
        public static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            double phi1 = Calculations.ToRadians(lat1);
            double phi2 = Calculations.ToRadians(lat2);
            double dPhi = phi2 - phi1;
            double dLambda = Calculations.ToRadians(lon2 - lon1);

            double h = System.Math.Sin(dPhi / 2) * System.Math.Sin(dPhi / 2)
                + System.Math.Cos(phi1) * System.Math.Cos(phi2) * System.Math.Sin(dLambda / 2) * System.Math.Sin(dLambda / 2);
            return 2 * EarthRadius * System.Math.Asin(System.Math.Min(1.0, System.Math.Sqrt(h)));
        }
    }
}
