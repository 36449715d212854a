using System.IO;

namespace Telviren.SDK.Projections.CRSManager
{
    /// <summary>
    /// The lists that the coordinate-system managers read, embedded from Resources/:
    /// gcs.csv and pcs.csv hold "code,name" lines (after a header line) of EPSG's geographic 2D and
    /// projected coordinate systems; MapProjectionNames.csv holds "proj4 name,map projection name"
    /// lines. Written from Debian's PROJ (proj-data's proj.db): the EPSG systems not deprecated
    /// there that SpatiaLite's spatial_ref_sys also defines, and PROJ's descriptions of the
    /// projections that their proj4 texts name.
    /// </summary>
    internal static class Resource1
    {
        internal static string gcs { get { return Read("gcs.csv"); } }

        internal static string pcs { get { return Read("pcs.csv"); } }

        internal static string MapProjectionNames { get { return Read("MapProjectionNames.csv"); } }

        private static string Read(string name)
        {
            using (Stream stream = typeof(Resource1).Assembly.GetManifestResourceStream(typeof(Resource1).Namespace + ".Resources." + name))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
