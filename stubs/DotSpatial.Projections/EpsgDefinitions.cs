// Stand-in for DotSpatial.Projections (its table of EPSG definitions): read once from
// SpatiaLite's spatial_ref_sys (Debian's libsqlite3-mod-spatialite), which holds the WKT and the
// proj4 text of each EPSG coordinate system.
using System.Collections.Generic;
using System.Data.SQLite;

namespace DotSpatial.Projections
{
    internal static class EpsgDefinitions
    {
        private static readonly object Lock = new object();
        private static Dictionary<int, string[]> _byCode;

        internal static bool Contains(int code)
        {
            return ByCode.ContainsKey(code);
        }

        internal static bool TryGet(int code, out string wkt, out string proj4)
        {
            string[] definition;
            bool found = ByCode.TryGetValue(code, out definition);
            wkt = found ? definition[0] : null;
            proj4 = found ? definition[1] : null;
            return found;
        }

        private static Dictionary<int, string[]> ByCode
        {
            get
            {
                lock (Lock)
                {
                    if (_byCode == null)
                    {
                        _byCode = Load();
                    }
                    return _byCode;
                }
            }
        }

        private static Dictionary<int, string[]> Load()
        {
            var byCode = new Dictionary<int, string[]>();
            using (var connection = new SQLiteConnection("Data Source=:memory:"))
            {
                connection.Open();
                connection.EnableExtensions(true);
                // The first lookup throws where the mod_spatialite extension cannot be loaded, and
                // each later lookup tries the load again. DotSpatial reads its EPSG definitions
                // from its own assembly.
                connection.LoadExtension("mod_spatialite");
                using (var init = new SQLiteCommand("SELECT InitSpatialMetadata(1)", connection))
                {
                    init.ExecuteScalar();
                }
                using (var select = new SQLiteCommand("SELECT auth_srid, srtext, proj4text FROM spatial_ref_sys WHERE auth_name = @auth", connection))
                {
                    select.Parameters.AddWithValue("@auth", "epsg");
                    using (var reader = select.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            byCode[reader.GetInt32(0)] = new[] { reader.GetString(1), reader.GetString(2) };
                        }
                    }
                }
            }
            return byCode;
        }
    }
}
