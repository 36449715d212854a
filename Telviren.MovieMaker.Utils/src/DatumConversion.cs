/*
 * Converts a latitude and longitude in degrees into UTM northing, easting and zone number on a
 * chosen reference ellipsoid. LLtoUTM takes the equatorial radius and squared eccentricity from
 * the static ellip table by array index, then normalises the longitude and picks a zone, including
 * the southwest Norway and Svalbard exceptions. It then evaluates the transverse Mercator series
 * about that zone's central meridian and returns the result as a UTM struct. Northing is measured
 * from the equator, so it comes out negative for southern latitudes.
 */
using System;

namespace Telviren.MovieMaker.Utils
{
    public class DatumConversion
    {
        /// <summary>
        /// 4·atan(1) is exactly π, and the two conversion factors below are derived from it.
        /// </summary>
        private static double PI = (4.0* Math.Atan(1.0));
        private static double deg2rad = (PI/180.0);
        private static double rad2deg = (180.0/PI);
        /// <summary>
        /// UTM central-meridian scale factor, applied to both easting and northing.
        /// </summary>
        private static double k0 = 0.9996;

        /// <summary>
        /// These values are positions in ellip, because LLtoUTM indexes the array directly; for
        /// example, eWGS84 = 22 selects the WGS84 entry.
        /// </summary>
        public const int eClarke1866 = 5;
        public const int eGRS80 = 19;
        public const int eWGS72 = 21;
        public const int eWGS84 = 22;

        /// <summary>
        /// eId must be a valid index into ellip; anything outside 0..22 throws
        /// IndexOutOfRangeException. Lat and Long are in degrees.
        /// </summary>
        public static UTM LLtoUTM(int eId, double Lat, double Long)
        {
            double UTMEasting = 0, UTMNorthing = 0;
            int ZoneNumber = 0;
            double equatorialRadius = ellip[eId].EquatorialRadius;
            double eccSquared = ellip[eId].eccSquared;

            // Folds longitude by whole turns, for example Long = 190 gives (int)(370/360) = 1, so
            // Long becomes −170. Long = 180 becomes −180.
            Long = Long - (int)((Long + 180) / 360) * 360;

            double LatRad = Lat * deg2rad;
            double LongRad = Long * deg2rad;

            // Six-degree zones counted from −180: Long = −177 gives (int)(9/6) = 1, Long = 0 gives
            // zone 31, and Long = 179 gives zone 60.
            ZoneNumber = (int)((Long + 186.0) / 6.0);

            // Southwest Norway band: zone 32 is widened westward to cover 3°–12°E.
            if (Lat >= 56.0 && Lat < 64.0 && Long >= 3.0 && Long < 12.0)
                ZoneNumber = 32;

            // Svalbard band: zones 32, 34 and 36 are not used, and their neighbours 31, 33, 35 and
            // 37 are widened to fill the gap.
            if (Lat >= 72.0 && Lat < 84.0)
            {
                if (Long >= 0.0 && Long < 9.0) ZoneNumber = 31;
                else if (Long >= 9.0  && Long < 21.0) ZoneNumber = 33;
                else if (Long >= 21.0 && Long < 33.0) ZoneNumber = 35;
                else if (Long >= 33.0 && Long < 42.0) ZoneNumber = 37;
            }

            // Central meridian of the zone, for example zone 31 gives 31·6 − 183 = 3°.
            double LongOrigin = ZoneNumber * 6 - 183;
            double LongOriginRad = LongOrigin * deg2rad;

            // Second eccentricity squared, e′² = e²/(1 − e²).
            double eccPrimeSquared = (eccSquared) / (1 - eccSquared);

            // N is the prime-vertical radius of curvature, T = tan²φ, C = e′²cos²φ, and A is the
            // longitude offset from the central meridian scaled by cosφ, in radians.
            double N = equatorialRadius / Math.Sqrt(1 - eccSquared * Math.Sin(LatRad) * Math.Sin(LatRad));
            double T = Math.Tan(LatRad) * Math.Tan(LatRad);
            double C = eccPrimeSquared * Math.Cos(LatRad) * Math.Cos(LatRad);
            double A = Math.Cos(LatRad) * (LongRad - LongOriginRad);

            // Meridian arc length from the equator to the latitude, as a series in e².
            double M = equatorialRadius * ((1 - eccSquared / 4 - 3 * eccSquared * eccSquared / 64 - 5 * eccSquared * eccSquared * eccSquared / 256) * LatRad
                    - (3 * eccSquared / 8 + 3 * eccSquared * eccSquared / 32 + 45 * eccSquared * eccSquared * eccSquared / 1024) * Math.Sin(2 * LatRad)
                    + (15 * eccSquared * eccSquared / 256 + 45 * eccSquared * eccSquared * eccSquared / 1024) * Math.Sin(4 * LatRad)
                    - (35 * eccSquared * eccSquared * eccSquared / 3072) * Math.Sin(6 * LatRad));

            // The 500000 m false easting keeps eastings positive across the whole zone, so the
            // central meridian maps to 500000.
            UTMEasting = (double)(k0 * N * (A + (1 - T + C) * A * A * A / 6
                + (5 - 18 * T + T * T + 72 * C - 58 * eccPrimeSquared) * A * A * A * A * A / 120) + 500000.0);

            UTMNorthing = (double)(k0 * (M + N * Math.Tan(LatRad) * (A * A / 2 + (5 - T + 9 * C + 4 * C * C) * A * A * A * A / 24
                    + (61 - 58 * T + T * T + 600 * C - 330 * eccPrimeSquared) * A * A * A * A * A * A / 720)));

            // The constructor takes northing first, then easting, then zone.
            return new UTM(UTMNorthing, UTMEasting, ZoneNumber);
        }
        /// <summary>
        /// N holds the northing and E the easting, both in the units of EquatorialRadius (metres
        /// for the table below); Z holds the zone number.
        /// </summary>
        public struct UTM
        {
            public double N;
            public double E;
            public int Z;
            public UTM(double northing, double easting, int zone)
            {
                this.N = northing;
                this.E = easting;
                this.Z = zone;
            }
        }

        public class Ellipsoid
        {
            public string Name;
            public double EquatorialRadius;
            public double eccSquared;
            /// <summary>
            /// id is not stored, and fr is the inverse flattening. With f = 1/fr, e² = 2f − f², so
            /// WGS84's fr of 298.257223563 gives about 0.00669438.
            /// </summary>
            public Ellipsoid(int id, string name, double radius, double fr)
            {
                this.Name = name;
                EquatorialRadius = radius;
                eccSquared = 2 / fr - 1 / (fr * fr);
            }
        }

        /// <summary>
        /// Each entry's position must equal its id argument, because lookups use the array index
        /// and never the id.
        /// </summary>
        public static Ellipsoid[] ellip =
        {
            new Ellipsoid(0, "Airy1830", 6377563.396, 299.3249646),
            new Ellipsoid(1, "AiryModified", 6377340.189, 299.3249646),
            new Ellipsoid(2, "AustralianNational", 6378160, 298.25),
            new Ellipsoid(3, "Bessel1841Namibia", 6377483.865, 299.1528128),
            new Ellipsoid(4, "Bessel1841", 6377397.155, 299.1528128),
            new Ellipsoid(5, "Clarke1866", 6378206.4, 294.9786982),
            new Ellipsoid(6, "Clarke1880", 6378249.145, 293.465),
            new Ellipsoid(7, "EverestIndia1830", 6377276.345, 300.8017),
            new Ellipsoid(8, "EverestSabahSarawak", 6377298.556, 300.8017),
            new Ellipsoid(9, "EverestIndia1956", 6377301.243, 300.8017),
            new Ellipsoid(10, "EverestMalaysia1969", 6377295.664, 300.8017),
            new Ellipsoid(11, "EverestMalay_Sing", 6377304.063, 300.8017),
            new Ellipsoid(12, "EverestPakistan", 6377309.613, 300.8017),
            new Ellipsoid(13, "Fischer1960Modified", 6378155, 298.3),
            new Ellipsoid(14, "Helmert1906", 6378200, 298.3),
            new Ellipsoid(15, "Hough1960", 6378270, 297),
            new Ellipsoid(16, "Indonesian1974", 6378160, 298.247),
            new Ellipsoid(17, "International1924", 6378388, 297),
            new Ellipsoid(18, "Krassovsky1940", 6378245, 298.3),
            new Ellipsoid(19, "GRS80", 6378137, 298.257222101),
            new Ellipsoid(20, "SouthAmerican1969", 6378160, 298.25),
            new Ellipsoid(21, "WGS72", 6378135, 298.26),
            new Ellipsoid(22, "WGS84", 6378137, 298.257223563)
        };
    }
}
