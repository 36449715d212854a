namespace Telviren.SDK.Math.Gis
{
    public static class CalculationsAzimuth
    {
        /// <summary>
        /// Initial bearing of the great circle from the first point to the second, both in
        /// degrees; in radians clockwise from north, from 0 up to 2π.
        /// </summary>
        public static double Azimuth(double lat1, double lon1, double lat2, double lon2)
        {
            double phi1 = Calculations.ToRadians(lat1);
            double phi2 = Calculations.ToRadians(lat2);
            double dLambda = Calculations.ToRadians(lon2 - lon1);

            double y = System.Math.Sin(dLambda) * System.Math.Cos(phi2);
            double x = System.Math.Cos(phi1) * System.Math.Sin(phi2)
                - System.Math.Sin(phi1) * System.Math.Cos(phi2) * System.Math.Cos(dLambda);
            double theta = System.Math.Atan2(y, x);
            return theta < 0 ? theta + 2 * System.Math.PI : theta;
        }
    }
}
