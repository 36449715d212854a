/*
 * Converts WGS84 latitude and longitude into UTM coordinates in two independent ways.
 * DistanceBetweenPointsInMeters uses ProjNet to project two coordinates into one UTM zone and
 * measures their planar distance with NetTopologySuite. ToUtm computes the zone, hemisphere,
 * easting and northing itself with a sixth-order series in the third flattening n. It returns them
 * in a UTMResult, whose ToString prints "zone hemi easting northing".
 */
using System;
using System.Linq;
using MathNet.Numerics;
using NetTopologySuite.Geometries;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;
using GeoAPI.Geometries;

namespace Telviren.SDK.GIS
{
    public static class WGS84Utilities
    {
        /// <summary>
        /// X is read as longitude and Y as latitude, in degrees. Because both points share the
        /// first point's zone, distortion grows as the points lie farther from that zone's central
        /// meridian.
        /// </summary>
        public static double DistanceBetweenPointsInMeters(GeoAPI.Geometries.Coordinate point1, GeoAPI.Geometries.Coordinate point2)
        {

            GeoAPI.CoordinateSystems.ICoordinateSystem wgs84 = GeographicCoordinateSystem.WGS84;
            // Both points are projected into the UTM zone of the first point's longitude.
            GeoAPI.CoordinateSystems.ICoordinateSystem utm = ProjectedCoordinateSystem.WGS84_UTM((int)System.Math.Floor((point1.X + 180) / 6) + 1, true);

            CoordinateTransformationFactory ctfac = new CoordinateTransformationFactory();
            GeoAPI.CoordinateSystems.Transformations.ICoordinateTransformation trans =
                ctfac.CreateFromCoordinateSystems(wgs84, utm);

            PrecisionModel pmodel = new PrecisionModel(PrecisionModels.Floating);

            GeometryFactory gfwgs84 = new GeometryFactory(pmodel, (int)wgs84.AuthorityCode);

            GeometryFactory gfutm = new GeometryFactory(pmodel, (int)utm.AuthorityCode);

            // Transform takes and returns an [x, y] array, and its output is the easting and
            // northing in meters within the chosen zone.
            var serverCoordinateTransformed = trans.MathTransform.Transform(new[] { point1.X, point1.Y });
            var mobileCoordinateTransformed = trans.MathTransform.Transform(new[] { point2.X, point2.Y });

            var serverPoint = gfutm.CreatePoint(new GeoAPI.Geometries.Coordinate(serverCoordinateTransformed[0], serverCoordinateTransformed[1]));
            IPoint point = gfutm.CreatePoint(new GeoAPI.Geometries.Coordinate(mobileCoordinateTransformed[0], mobileCoordinateTransformed[1]));

            // Both points lie in the same projected plane, so this is a straight Euclidean
            // distance in meters.
            return serverPoint.Distance(point);
        }

        public static UTMResult ToUtm(double lat, double lon)
        {
            // Latitudes outside -80..84, and NaN because every comparison with NaN is false, throw
            // here. This range also keeps the band index below within the 21 letters.
            if (!(lat >= -80 && lat <= 84))
                throw new ArgumentOutOfRangeException("Latitude", lat, "Latitude outside UTM limits");

            var result = new UTMResult();

            //longituinal zone
            int longZone = Convert.ToInt32(System.Math.Floor((lon + 180) / 6) + 1);


            double falseEasting = 500000; //constant default falseEasting
            // This is the zone's central meridian. For example, zone 33 gives (32*6 - 180 + 3) =
            // 15 degrees, converted to radians.
            double longOrigin = ((longZone - 1) * 6 - 180 + 3).ToRadians();

            // Bands are 8 degrees tall starting at -80, and floor(lat/8 + 10) picks the band.
            // Latitude 48.1 gives floor(16.01) = 16, which is 'U'. The doubled X lets latitudes 72
            // to 84, at index 19 or 20, both map to 'X'.
            var latZones = "CDEFGHJKLMNPQRSTUVWXX";
            char latZone = latZones.ElementAt(Convert.ToInt32(System.Math.Floor(lat / 8 + 10)));

            //correct zone number for exceptional cases
            if (longZone == 31 && latZone == 'V' && lon >= 3) { longZone++; longOrigin += (6).ToRadians(); } // Norway
            // Each shift moves longOrigin by 6 degrees together with the zone, so longRad below
            // stays relative to the corrected meridian. For example, longitude 10 in band X turns
            // zone 32 into 33.
            if (longZone == 32 && latZone == 'X' && lon < 9) { longZone--; longOrigin -= (6).ToRadians(); } // Svalbard
            if (longZone == 32 && latZone == 'X' && lon >= 9) { longZone++; longOrigin += (6).ToRadians(); }
            if (longZone == 34 && latZone == 'X' && lon < 21) { longZone--; longOrigin -= (6).ToRadians(); }
            if (longZone == 34 && latZone == 'X' && lon >= 21) { longZone++; longOrigin += (6).ToRadians(); }
            if (longZone == 36 && latZone == 'X' && lon < 33) { longZone--; longOrigin -= (6).ToRadians(); }
            if (longZone == 36 && latZone == 'X' && lon >= 33) { longZone++; longOrigin += (6).ToRadians(); }

            //lat/long in radians
            double latRad = lat.ToRadians();
            // This is the longitude offset from the central meridian, which is the only longitude
            // the series below uses.
            double longRad = lon.ToRadians() - longOrigin;

            //WGS84 constants
            int a = 6378137;
            double f = 1 / 298.257223563;


            double k0 = 0.9996; //scale on central meridian
            double e = System.Math.Sqrt(f * (2 - f)); //eccentricity

            // n = f/(2 - f) is the third flattening, and A and alpha are power series in n up to
            // n^6.
            double n = f / (2 - f);
            double n2 = n * n, n3 = n * n * n, n4 = n * n * n * n, n5 = n * n * n * n * n, n6 = n * n * n * n * n * n;
            // A is the rectifying radius, the meridian arc length per radian, derived from the
            // semi-major axis a.
            double A = a / (1 + n) * (1 + 1.0 / 4 * n2 + 1.0 / 64 * n4 + 1.0 / 256 * n6);
            var alpha = new[]
                      {
                          double.NaN,  // note alpha is one-based array, so alpha[0] unused
                          1.0/2*n - 2.0/3*n2 + 5.0/16*n3 + 41.0/180*n4 - 127.0/288*n5 + 7891.0/37800*n6,
                          13.0/48*n2 - 3.0/5*n3 + 557.0/1440*n4 + 281.0/630*n5 - 1983433.0/1935360*n6,
                          61.0/240*n3 - 103.0/140*n4 + 15061.0/26880*n5 + 167603.0/181440*n6,
                          49561.0/161280*n4 - 179.0/168*n5 + 6601661.0/7257600*n6,
                          34729.0/80640*n5 - 3418889.0/1995840*n6,
                          212378941.0/319334400*n6,
                      };

            double cosLong = System.Math.Cos(longRad);
            double sinLong = System.Math.Sin(longRad);
            double t = System.Math.Tan(latRad);
            // This line and the next convert t = tan(latitude) into the tangent of the conformal
            // latitude, which removes the ellipsoid's flattening.
            double tauPrime = System.Math.Sinh(e * Trig.Atanh(e * t / System.Math.Sqrt(1 + (t * t))));
            double tauPrime2 = t * System.Math.Sqrt(1 + tauPrime * tauPrime) - tauPrime * System.Math.Sqrt(1 + t * t);
            // xiPrime and etaPrime are the transverse Mercator coordinates on a sphere, which the
            // alpha series then corrects for the ellipsoid.
            double xiPrime = System.Math.Atan2(tauPrime2, cosLong);
            double etaPrime = Trig.Asinh(sinLong / System.Math.Sqrt(tauPrime2 * tauPrime2 + cosLong * cosLong));

            //northing series
            double xi = xiPrime;
            // The loop runs j = 1 to 6, which matches the six used entries of alpha.
            for (int j = 1; j != 7; j++)
                xi += alpha[j] * System.Math.Sin(2 * j * xiPrime) * System.Math.Cosh(2 * j * etaPrime);

            //easting series
            double eta = etaPrime;
            for (int j = 1; j != 7; j++)
                eta += alpha[j] * System.Math.Cos(2 * j * xiPrime) * System.Math.Sinh(2 * j * etaPrime);

            // k0 scales the central meridian by 0.9996. At latitude 0 on the central meridian, t,
            // xiPrime and etaPrime are all 0, which gives easting 500000 after the shift below and
            // northing 0.
            double easting = k0 * A * eta;
            double northing = k0 * A * xi;

            //shift origin
            easting = easting + falseEasting;
            // A negative northing marks a southern latitude. Latitude 0 gives northing 0 and
            // counts as "N".
            if (northing < 0)
            {
                result.Hemi = "S";
                northing = northing + 10000000; //10000000 meter offset for sothern hemisphere
            }
            else
            {
                result.Hemi = "N";
            }

            decimal roundedEasting = System.Math.Round(Convert.ToDecimal(easting), 3); //round to millimeters
            decimal roundedNorthing = System.Math.Round(Convert.ToDecimal(northing), 3); //round to millimeters

            result.Zone = longZone;
            result.Easting = roundedEasting;
            result.Northing = roundedNorthing;

            return result;
        }

    }

    /// <summary>
    /// Holds one ToUtm result. The defaults are zone 1, hemisphere "N" and zero easting and
    /// northing. ToString joins the values with spaces using the current culture, so the decimal
    /// separator can vary by locale.
    /// </summary>
    public class UTMResult
    {
        public UTMResult()
        {
            Zone = 1;
            Hemi = "N";
            Easting = 0;
            Northing = 0;
        }

        public decimal Easting { get; set; }
        public string Hemi { get; set; }
        public decimal Northing { get; set; }
        public int Zone { get; set; }

        public override string ToString()
        {
            return string.Format("{0} {1} {2} {3}", Zone, Hemi, Easting, Northing);
        }
    }
}
