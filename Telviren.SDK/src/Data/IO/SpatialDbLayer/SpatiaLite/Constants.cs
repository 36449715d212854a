/*
 * Shared column names, a default geometry column name, a placeholder field name and type, and a
 * table-name suffix used by the SpatiaLite layer.
 */
namespace Telviren.SDK.Data.IO.SpatialDbLayer.SpatiaLite
{
    public static class Constants
    {
        public static string ID_FIELD = "TELVIREN_DB_ID";
        public static string CREATION_FIELD = "TELVIREN_DB_CREATION_DATE";
        public static string MODIFIED_FIELD = "TELVIREN_DB_MODIFIED_DATE";
        public static string SHADOW_GEOMETRY_FIELD = "TELVIREN_DB_SHADOW_GEOMETRY";
        public static string GEOMETRY_DIRTY = "TELVIREN_DB_GEOMETRY_DIRTY";
        public static string DEFAULT_GEOM_NAME = "the_geom";
        public static string NO_FIELDS_FIELDNAME = "empty";

        /// <summary>
        /// Appended to a table name to name its schema table, e.g. roads gives roads_schema.
        /// </summary>
        public static string EXTERNAL_SCHEMA = "_schema";
        public static string NO_FIELDS_FIELDTYPE = "INTEGER";
    }
}
