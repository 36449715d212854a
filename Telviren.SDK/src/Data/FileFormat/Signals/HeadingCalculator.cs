using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat.Signals
{
    /// <summary>
    /// Calculates headings of poses in a path.
    /// </summary>
    public static class HeadingCalculator
    {
        /// <summary>
        /// Calculates the heading of all points except the first & last. Heading[0] is set to be the same as Heading[1].
        /// In similar fashion Heading[Count-1] is set to Heading[Count-2] after the calculations are complete.
        /// 
        /// If Heading[i] has a non-zero value before this method is called, that value is used instead of the calculated one.
        /// </summary>
        /// <param name="set">The set to calculate for.
        /// It does not matter if some points have headings & others does not, the heading will be overwritten if it is default, otherwise taken from the original heading value.</param>
        /// <param name="overwriteExisting">if set to <c>true</c> Overwrite heading with azimuth</param>
        public static void Calculate(FramesDataSet set, bool overwriteExisting)
        {
            // An empty set is left unchanged. With a single point the loop does not run and that
            // point keeps its own heading.
            if (set.Location.Count == 0)
                return;

            FramesDataSet.LocationDataTable points = set.Location;

            // Only interior points have both a previous and a next neighbour; the two end points
            // are copied from their neighbours afterwards.
            for (int i = 1; i < set.Location.Count - 1; i++)
            {
                double a1 = GetAzimuth(points[i - 1].Lattitude, points[i - 1].Longtitude, points[i].Lattitude, points[i].Longtitude);
                double a2 = GetAzimuth(points[i].Lattitude, points[i].Longtitude, points[i + 1].Lattitude, points[i + 1].Longtitude);
                double heading;
                // Averages the two bearings across the 0/360 wrap. For example, a1=350 and a2=10
                // give (10+350+360)/2-360 = 0 instead of 180. The result can be negative, as with
                // a1=340 and a2=10, which gives -5.
                if (System.Math.Abs(a2 - a1)>180) //ensure correct calculation of average direction across 360 => 0
                {
                    heading = (a2 + a1 + 360) / 2;
                    heading -= 360;
                }
                else
                {
                    heading = (a1 + a2) / 2;
                }
                // A point whose heading, roll and pitch are all zero is treated as having no
                // orientation and gets the calculated value.
                if (overwriteExisting || (points[i].Heading == 0.0 && points[i].Roll == 0.0 && points[i].Pitch == 0.0))
                {
                    points[i].Heading = heading;
                    points[i].Azimuth = heading;
                }
                else
                {
                    // The recorded heading is kept, and the azimuth is made to match it.
                    points[i].Azimuth = points[i].Heading;
                }
                
            }

            // The end points are copied from their neighbours only after the loop, so with two
            // points both take index 1's unchanged values, and neither of them is calculated.
            if (points.Count >= 2)
            {
                points[0].Heading = points[1].Heading;
                points[0].Azimuth = points[1].Azimuth;

                points[points.Count - 1].Heading = points[points.Count - 2].Heading;
                points[points.Count - 1].Azimuth = points[points.Count - 2].Azimuth;
            }
        }

        /// <summary>
        /// Calculates the heading of all points except the first & last. Heading[0] is set to be the same as Heading[1].
        /// In similar fashion Heading[Count-1] is set to Heading[Count-2] after the calculations are complete.
        /// 
        /// If Heading[i] has a non-zero value before this method is called, that value is used instead of the calculated one.
        /// </summary>
        /// <param name="set">The set to calculate for.
        /// It does not matter if some points have headings & others does not, the heading will be overwritten if it is default, otherwise taken from the original heading value.</param>
        /// <param name="overwriteExisting">if set to <c>true</c> Overwrite heading with azimuth</param>
        public static void Calculate(IFramesDataSet set, bool overwriteExisting)
        {
            if (set.Frames.Count == 0)
                return;

            var points = set.Frames;

            // This is the same algorithm as the FramesDataSet overload, applied to IFramesDataSet
            // frames; the two must be kept in step.
            for (int i = 1; i < set.Frames.Count - 1; i++)
            {
                double a1 = GetAzimuth(points[i - 1].Latitude, points[i - 1].Longitude, points[i].Latitude, points[i].Longitude);
                double a2 = GetAzimuth(points[i].Latitude, points[i].Longitude, points[i + 1].Latitude, points[i + 1].Longitude);
                double heading;
                // Same wrap handling as above: for example, 350 and 10 average to 0, not 180.
                if (System.Math.Abs(a2 - a1) > 180) //ensure correct calculation of average direction across 360 => 0
                {
                    heading = (a2 + a1 + 360) / 2;
                    heading -= 360;
                }
                else
                {
                    heading = (a1 + a2) / 2;
                }
                if (overwriteExisting || (points[i].Heading == 0.0 && points[i].Roll == 0.0 && points[i].Pitch == 0.0))
                {
                    points[i].Heading = heading;
                    points[i].Azimuth = heading;
                }
                else
                {
                    points[i].Azimuth = points[i].Heading;
                }

            }

            if (points.Count >= 2)
            {
                points[0].Heading = points[1].Heading;
                points[0].Azimuth = points[1].Azimuth;

                points[points.Count - 1].Heading = points[points.Count - 2].Heading;
                points[points.Count - 1].Azimuth = points[points.Count - 2].Azimuth;
            }
        }

        /// <summary>
        /// <para>Calculates the heading from point p1 to point p2.</para>
        /// <para>The directions are: East == 0, South == 90, West == 180 and North == 270 or -90.</para> 
        /// </summary>
        /// <param name="lat1">latitude 1.</param>
        /// <param name="lon1">longitude 1.</param>
        /// <param name="lat2">latitude 2.</param>
        /// <param name="lon2">longitude 2.</param>
        /// <returns>The azimuth in degrees.</returns>
        public static double GetAzimuth(double lat1, double lon1, double lat2, double lon2)
        {
            GisPoint p1 = new GisPoint() { Lat = lat1, Lon = lon1 };
            GisPoint p2 = new GisPoint() { Lat = lat2, Lon = lon2 };
            return GetAzimuth(p1, p2);
        }

        /// <summary>
        /// Gets the azimuth.
        /// </summary>
        /// <param name="p1">The p1.</param>
        /// <param name="p2">The p2.</param>
        /// <returns></returns>
        public static double GetAzimuth(GisPoint p1, GisPoint p2)
        {
            // This is the initial great-circle bearing formula, atan2(sin Δλ·cos φ2, cos φ1·sin φ2
            // − sin φ1·cos φ2·cos Δλ).
            var phi1 = ToRadians(p1.Lat);
            var phi2 = ToRadians(p2.Lat);
            var theta = ToRadians(p2.Lon - p1.Lon);

            var y = System.Math.Sin(theta) * System.Math.Cos(phi2);
            var x = System.Math.Cos(phi1) * System.Math.Sin(phi2) - System.Math.Sin(phi1) * System.Math.Cos(phi2) * System.Math.Cos(theta);

            // Adding 360 and taking % 360 maps atan2's range of -180 to 180 into 0 to 360. For
            // example, -90 becomes 270.
            return (ToDegrees(System.Math.Atan2(y, x)) + 360) % 360;
        }

        //Converter
        /// <summary>
        /// Converts radians to degrees.
        /// </summary>
        /// <param name="radians">The radians.</param>
        /// <returns></returns>
        private static double ToDegrees(double radians)
        {
            return radians * (180.0 / System.Math.PI);
        }

        /// <summary>
        /// Converts degrees to radians.
        /// </summary>
        /// <param name="degrees">The degrees.</param>
        /// <returns></returns>
        private static double ToRadians(double degrees)
        {
            return degrees * (System.Math.PI / 180.0);
        }

    }
}
