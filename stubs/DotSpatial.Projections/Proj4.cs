// Stand-in for DotSpatial.Projections (its proj4 reading): a proj4 string written as the WKT
// that ProjNET 2.0 reads, and the proj4 names of the WKT projections.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace DotSpatial.Projections
{
    internal static class Proj4
    {
        // proj4 name, WKT projection, proj4 key:WKT parameter[:default] ... A parameter with neither
        // the key nor a default is left out; an empty key is a fixed parameter. Of two lines with one
        // name, the first whose keys marked ! are all given is taken. UTM is written as
        // Transverse_Mercator.
        private static readonly string[][] Methods =
        {
            new[] { "tmerc", "Transverse_Mercator", "lat_0:latitude_of_origin:0 lon_0:central_meridian:0 k:scale_factor:1 x_0:false_easting:0 y_0:false_northing:0" },
            new[] { "merc", "Mercator_2SP", "!lat_ts:standard_parallel_1 lon_0:central_meridian:0 x_0:false_easting:0 y_0:false_northing:0" },
            new[] { "merc", "Mercator_1SP", "lat_0:latitude_of_origin:0 lon_0:central_meridian:0 k:scale_factor:1 x_0:false_easting:0 y_0:false_northing:0" },
            new[] { "lcc", "Lambert_Conformal_Conic_2SP", "!lat_1:standard_parallel_1 !lat_2:standard_parallel_2 lat_0:latitude_of_origin:0 lon_0:central_meridian:0 x_0:false_easting:0 y_0:false_northing:0" },
            new[] { "lcc", "Lambert_Conformal_Conic_1SP", "!lat_1:latitude_of_origin lon_0:central_meridian:0 k:scale_factor:1 x_0:false_easting:0 y_0:false_northing:0" },
            new[] { "sterea", "Oblique_Stereographic", "lat_0:latitude_of_origin:0 lon_0:central_meridian:0 k:scale_factor:1 x_0:false_easting:0 y_0:false_northing:0" },
            new[] { "stere", "Polar_Stereographic", "!lat_ts:latitude_of_origin lon_0:central_meridian:0 k:scale_factor:1 x_0:false_easting:0 y_0:false_northing:0" },
            new[] { "stere", "Polar_Stereographic", "lat_0:latitude_of_origin:0 lon_0:central_meridian:0 k:scale_factor:1 x_0:false_easting:0 y_0:false_northing:0" },
            new[] { "aea", "Albers_Conic_Equal_Area", "lat_1:standard_parallel_1 lat_2:standard_parallel_2 lat_0:latitude_of_center:0 lon_0:longitude_of_center:0 x_0:false_easting:0 y_0:false_northing:0" },
            new[] { "laea", "Lambert_Azimuthal_Equal_Area", "lat_0:latitude_of_center:0 lon_0:longitude_of_center:0 x_0:false_easting:0 y_0:false_northing:0" },
            new[] { "cass", "Cassini_Soldner", "lat_0:latitude_of_origin:0 lon_0:central_meridian:0 x_0:false_easting:0 y_0:false_northing:0" },
            new[] { "omerc", "Hotine_Oblique_Mercator", "lat_0:latitude_of_center:0 lonc:longitude_of_center:0 alpha:azimuth gamma:rectified_grid_angle k:scale_factor:1 x_0:false_easting:0 y_0:false_northing:0" },
            new[] { "somerc", "Hotine_Oblique_Mercator_Azimuth_Center", "lat_0:latitude_of_center:0 lon_0:longitude_of_center:0 :azimuth:90 :rectified_grid_angle:90 k:scale_factor:1 x_0:false_easting:0 y_0:false_northing:0" },
            new[] { "krovak", "Krovak", "lat_0:latitude_of_center:0 lon_0:longitude_of_center:0 alpha:azimuth:0 :pseudo_standard_parallel_1:78.5 k:scale_factor:1 x_0:false_easting:0 y_0:false_northing:0" },
            new[] { "poly", "Polyconic", "lat_0:latitude_of_origin:0 lon_0:central_meridian:0 x_0:false_easting:0 y_0:false_northing:0" },
        };

        // Other WKT names ProjNET reads for the same projections.
        private static readonly Dictionary<string, string> WktAliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Mercator", "merc" }, { "Pseudo-Mercator", "merc" }, { "Popular_Visualisation_Pseudo_Mercator", "merc" },
            { "Google_Mercator", "merc" }, { "Gauss_Kruger", "tmerc" }, { "Albers", "aea" },
            { "Lambert_Conformal_Conic", "lcc" }, { "Oblique_Mercator", "omerc" },
        };

        // name -> semi-major axis, inverse flattening
        private static readonly Dictionary<string, double[]> Ellipsoids = new Dictionary<string, double[]>
        {
            { "WGS84", new[] { 6378137, 298.257223563 } }, { "GRS80", new[] { 6378137, 298.257222101 } },
            { "WGS72", new[] { 6378135, 298.26 } }, { "GRS67", new[] { 6378160, 298.247167427 } },
            { "intl", new[] { 6378388, 297.0 } }, { "bessel", new[] { 6377397.155, 299.1528128 } },
            { "clrk66", new[] { 6378206.4, 294.978698213898 } }, { "clrk80", new[] { 6378249.145, 293.4663 } },
            { "clrk80ign", new[] { 6378249.2, 293.4660212936269 } }, { "airy", new[] { 6377563.396, 299.3249646 } },
            { "mod_airy", new[] { 6377340.189, 299.3249646 } }, { "krass", new[] { 6378245, 298.3 } },
            { "aust_SA", new[] { 6378160, 298.25 } }, { "helmert", new[] { 6378200, 298.3 } },
            { "evrst30", new[] { 6377276.345, 300.8017 } }, { "evrstSS", new[] { 6377298.556, 300.8017 } },
            { "bess_nam", new[] { 6377483.865280419, 299.1528128 } },
        };

        // name -> ellipsoid, shift to WGS 84
        private static readonly Dictionary<string, string[]> Datums = new Dictionary<string, string[]>
        {
            { "WGS84", new[] { "WGS84", "0,0,0" } }, { "NAD83", new[] { "GRS80", "0,0,0" } },
            { "NAD27", new[] { "clrk66", null } }, { "GGRS87", new[] { "GRS80", "-199.87,74.79,246.62" } },
            { "potsdam", new[] { "bessel", "598.1,73.7,418.2,0.202,0.045,-2.455,6.7" } },
            { "OSGB36", new[] { "airy", "446.448,-125.157,542.06,0.15,0.247,0.842,-20.489" } },
        };

        private static readonly Dictionary<string, double> PrimeMeridians = new Dictionary<string, double>
        {
            { "greenwich", 0 }, { "lisbon", -9.131906111111 }, { "paris", 2.337229166667 },
            { "bogota", -74.080916666667 }, { "madrid", -3.687938888889 }, { "rome", 12.452333333333 },
            { "bern", 7.439583333333 }, { "jakarta", 106.807719444444 }, { "ferro", -17.666666666667 },
            { "brussels", 4.367975 }, { "stockholm", 18.058277777778 }, { "athens", 23.7163375 },
            { "oslo", 10.722916666667 },
        };

        private static readonly Dictionary<string, (string Name, double Metres)> Units = new Dictionary<string, (string, double)>
        {
            { "m", ("metre", 1) }, { "km", ("kilometre", 1000) }, { "ft", ("foot", 0.3048) }, { "us-ft", ("US survey foot", 1200.0 / 3937) },
        };

        /// <summary>The +proj name of a proj4 string (latlong and its kin as longlat); null where it has none.</summary>
        internal static string ProjectionName(string proj4)
        {
            string name;
            if (!Read(proj4).TryGetValue("proj", out name))
            {
                return null;
            }
            return name == "latlong" || name == "lonlat" || name == "latlon" ? "longlat" : name;
        }

        /// <summary>The proj4 name of a WKT projection; null where none is known.</summary>
        internal static string NameOfWktProjection(string wktName)
        {
            string[] method = Methods.FirstOrDefault(m => string.Equals(m[1], wktName, StringComparison.OrdinalIgnoreCase));
            if (method != null)
            {
                return method[0];
            }
            string name;
            return WktAliases.TryGetValue(wktName.Replace(' ', '_'), out name) ? name : null;
        }

        /// <summary>
        /// GEOGCS[…] for longlat, PROJCS[…] for the projections above; others throw
        /// NotSupportedException, a string without +proj or with an unknown ellipsoid, datum,
        /// prime meridian or unit throws ArgumentException.
        /// </summary>
        internal static string ToWkt(string proj4)
        {
            Dictionary<string, string> p = Read(proj4);
            string name = ProjectionName(proj4);
            if (name == null)
            {
                throw new ArgumentException("The proj4 string has no +proj: " + proj4);
            }
            string geographic = GeographicWkt(p);
            if (name == "longlat")
            {
                return geographic;
            }
            if (name == "utm")
            {
                name = "tmerc";
                p["lat_0"] = "0";
                // A +proj=utm without +zone throws KeyNotFoundException here, whereas proj4
                // derives the zone from +lon_0. As an example, zone 33 gives a central meridian of
                // 33 * 6 - 183 = 15.
                p["lon_0"] = Number(Double(p, "zone") * 6 - 183);
                p["k"] = "0.9996";
                p["x_0"] = "500000";
                p["y_0"] = p.ContainsKey("south") ? "10000000" : "0";
            }
            string[] method = Methods.Where(m => m[0] == name).FirstOrDefault(m => Fits(m, p));
            if (method == null)
            {
                throw new NotSupportedException("No WKT projection is known for +proj=" + name);
            }
            // proj4 gives false eastings and northings in metres, WKT in the system's unit.
            var unit = Unit(p);
            var wkt = new StringBuilder("PROJCS[\"unknown\"," + geographic + ",PROJECTION[\"" + method[1] + "\"]");
            foreach (string parameter in method[2].Split(' '))
            {
                string[] parts = parameter.TrimStart('!').Split(':');
                string value;
                if (parts[0].Length == 0 || !p.TryGetValue(parts[0], out value))
                {
                    if (parts.Length < 3)
                    {
                        continue;
                    }
                    value = parts[2];
                }
                double number = double.Parse(value, CultureInfo.InvariantCulture);
                if (parts[1].StartsWith("false_", StringComparison.Ordinal))
                {
                    number /= unit.Metres;
                }
                wkt.Append(",PARAMETER[\"" + parts[1] + "\"," + Number(number) + "]");
            }
            wkt.Append(",UNIT[\"" + unit.Name + "\"," + Number(unit.Metres) + "]]");
            return wkt.ToString();
        }

        private static bool Fits(string[] method, Dictionary<string, string> p)
        {
            return method[2].Split(' ').Where(x => x[0] == '!').All(x => p.ContainsKey(x.Substring(1).Split(':')[0]));
        }

        private static string GeographicWkt(Dictionary<string, string> p)
        {
            string ellipsoidName = "WGS84";
            string towgs84 = null;
            string datum;
            if (p.TryGetValue("datum", out datum))
            {
                string[] known;
                if (!Datums.TryGetValue(datum, out known))
                {
                    throw new ArgumentException("Unknown +datum: " + datum);
                }
                ellipsoidName = known[0];
                // +datum=NAD27 gives no TOWGS84 here, whereas proj4 shifts that datum through its
                // NAD grid files. +nadgrids is not read at all.
                towgs84 = known[1];
            }
            if (p.ContainsKey("ellps"))
            {
                ellipsoidName = p["ellps"];
            }
            double a, rf;
            double[] ellipsoid;
            if (p.ContainsKey("R"))
            {
                a = Double(p, "R");
                rf = 0;
            }
            else if (p.ContainsKey("a"))
            {
                a = Double(p, "a");
                // Only +rf or +b give the flattening of an ellipsoid set by +a. +f, +es and +e are
                // not read, so such an ellipsoid becomes a sphere (rf 0), where proj4 takes its
                // flattening from them. For example, a = 6378137 and b = 6356752.314245 give rf of
                // about 298.2572.
                rf = p.ContainsKey("rf") ? Double(p, "rf") : p.ContainsKey("b") && Double(p, "b") != a ? a / (a - Double(p, "b")) : 0;
            }
            else if (Ellipsoids.TryGetValue(ellipsoidName, out ellipsoid))
            {
                a = ellipsoid[0];
                rf = ellipsoid[1];
            }
            else
            {
                throw new ArgumentException("Unknown +ellps: " + ellipsoidName);
            }
            if (p.ContainsKey("towgs84"))
            {
                towgs84 = p["towgs84"];
            }
            string shift = "";
            if (towgs84 != null)
            {
                var values = towgs84.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).Concat(new double[7]).Take(7);
                shift = ",TOWGS84[" + string.Join(",", values.Select(Number)) + "]";
            }
            string pmName = p.ContainsKey("pm") ? p["pm"] : "greenwich";
            double pm;
            if (!PrimeMeridians.TryGetValue(pmName, out pm) && !double.TryParse(pmName, NumberStyles.Float, CultureInfo.InvariantCulture, out pm))
            {
                throw new ArgumentException("Unknown +pm: " + pmName);
            }
            return "GEOGCS[\"unknown\",DATUM[\"unknown\",SPHEROID[\"" + ellipsoidName + "\"," + Number(a) + "," + Number(rf) + "]" + shift + "],"
                + "PRIMEM[\"" + pmName + "\"," + Number(pm) + "],UNIT[\"degree\",0.0174532925199433]]";
        }

        private static (string Name, double Metres) Unit(Dictionary<string, string> p)
        {
            if (p.ContainsKey("to_meter"))
            {
                return ("unknown", Double(p, "to_meter"));
            }
            string name = p.ContainsKey("units") ? p["units"] : "m";
            (string Name, double Metres) unit;
            // Only these four unit names are known. proj4's other units, such as yd or mi, throw
            // ArgumentException here.
            if (!Units.TryGetValue(name, out unit))
            {
                throw new ArgumentException("Unknown +units: " + name);
            }
            return unit;
        }

        private static Dictionary<string, string> Read(string proj4)
        {
            var p = new Dictionary<string, string>();
            foreach (string token in proj4.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = token.TrimStart('+').Split(new[] { '=' }, 2);
                p[kv[0] == "k_0" ? "k" : kv[0]] = kv.Length > 1 ? kv[1] : "";
            }
            return p;
        }

        private static double Double(Dictionary<string, string> p, string key)
        {
            return double.Parse(p[key], CultureInfo.InvariantCulture);
        }

        private static string Number(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }
    }
}
