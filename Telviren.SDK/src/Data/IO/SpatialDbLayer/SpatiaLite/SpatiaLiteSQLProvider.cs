/*
 * Builds the SQL text for a SpatiaLite table: setup calls, table and schema-table creation, and
 * SELECT, INSERT and UPDATE statements. Table and column names go inside square brackets after
 * EscapeIdentifier, and names placed in string literals go through EscapeLiteral. Plain attribute
 * values are not written into the text. INSERT and UPDATE refer to @parameters named by
 * MakeValidParameterName, which the caller binds, while geometry values are written inline by
 * SpatiaLiteTypeConverter.BuildGeometry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GeoAPI.Geometries;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;
using System.Text.RegularExpressions;


namespace Telviren.SDK.Data.IO.SpatialDbLayer.SpatiaLite
{
    public static class SpatiaLiteSQLProvider
    {
        /// <summary>
        /// Counts the schema objects listed in sqlite_master.
        /// </summary>
        public static string AllSqliteMaster => "SELECT Count(*) FROM sqlite_master;";

        /// <summary>
        /// The argument 1 asks SpatiaLite to create its metadata tables inside a single
        /// transaction.
        /// </summary>
        public static string InitMetaData => "SELECT InitSpatialMetadata(1);";

        /// <summary>
        /// Doubles single quotes for use inside '...' literals, e.g. it's becomes it''s; null stays
        /// null.
        /// </summary>
        internal static string EscapeLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Doubles closing brackets for use inside [...], e.g. a]b becomes a]]b, so the bracket
        /// cannot end the name early.
        /// </summary>
        internal static string EscapeIdentifier(string name)
        {
            return name?.Replace("]", "]]");
        }

        internal static string AddGeometryColumn(string tableName, string GeometryName, int SRID, string dimType)
        {
            return
                "SELECT AddGeometryColumn('" + EscapeLiteral(tableName) + "', '" + EscapeLiteral(GeometryName) + "', " + SRID + " , 'GEOMETRY', '" +
                EscapeLiteral(dimType) + "');";
        }

        internal static string LoadExtension(string extension)
        {
            return "select load_extension('" + EscapeLiteral(extension) + "')";
        }

        /// <summary>
        /// Creates the SpatialIndex entries that the query filter classes search through
        /// f_table_name and search_frame.
        /// </summary>
        internal static string CreateSpatialIndex(string tableName, string geomName)
        {
            return "SELECT CreateSpatialIndex('" + EscapeLiteral(tableName) + "', '" + EscapeLiteral(geomName) + "');";
        }

        /// <summary>
        /// The source column is bracket-quoted but asname is written as given, e.g. [a b] AS x.
        /// </summary>
        public static string FieldAs(string name, string asname)
        {
            return "[" + EscapeIdentifier(name) + "] AS " + asname;
        }

        public static string Truncate(string table)
        {
            return "DELETE FROM [" + EscapeIdentifier(table) + "]";
        }

        public static string Select(IEnumerable<KeyValuePair<string, System.Type>> schema, string tableName)
        {
            return Select(schema, tableName, new List<string>());
        }

        /// <summary>
        /// Columns follow schema order. Geometry-typed ones are read as WKB under their own name,
        /// and each additional entry is appended verbatim after them. E.g. name then a geometry
        /// geom on table t gives SELECT [name] , AsBinary([geom]) as 'geom'  FROM [t].
        /// </summary>
        public static string Select(IEnumerable<KeyValuePair<string, System.Type>> schema, string tableName, IEnumerable<string> additional)
        {
            var selectstatement = new StringBuilder("SELECT ");

            var anyitems = schema.ToList();

            for (var i = 0; i != schema.Count(); i++)
            {
                if (i != 0)
                {
                    selectstatement.Append(" , ");
                }

                var f = schema.ElementAt(i);

                if (SpatiaLiteTypeConverter.IsGeometryField(f.Value))
                {
                    // Geometry columns are read as WKB so GeometryConverter can parse them. The
                    // column name inside AsBinary is bracket-quoted.
                    selectstatement.Append("AsBinary([" + EscapeIdentifier(schema.ElementAt(i).Key) + "]) as '" +
                                           EscapeLiteral(schema.ElementAt(i).Key) + "' ");
                }
                else
                {
                    selectstatement.Append("[" + EscapeIdentifier(schema.ElementAt(i).Key) + "]");
                }
            }

            foreach (var v in additional)
            {
                selectstatement.Append(" , " + v);
            }

            selectstatement.Append(" FROM [" + EscapeIdentifier(tableName) + "] ");


            return selectstatement.ToString();
        }

        /// <summary>
        /// Columns come in this order: the main geometry, then geometry-typed schema columns found
        /// among the feature's attributes (in attribute order), then the other listed fields.
        /// Geometries are written inline and the others as @ parameters. Listed fields that are
        /// geometry-typed in the schema are dropped from the parameter list, so they are stored
        /// only when the feature carries them as attributes.
        /// </summary>
        public static string Insert(string tableName, IFeature feature, string geometryName, IEnumerable<string> fields, TableProperties prop, bool is3d)
        {
            var sql = new StringBuilder("INSERT INTO [" + EscapeIdentifier(tableName) + "] ");

            var additionalGeoms =
                prop.Schema.FullSchema.Where(x => SpatiaLiteTypeConverter.IsGeometryField(x.Value))
                    .Select(x => x.Key)
                    .ToList();


            var remainingfields = fields.ToList().Where(x => !additionalGeoms.Contains(x)).ToList();

            var attributenames =
                feature.Attributes.Select(x => x.Name).Where(x => additionalGeoms.Contains(x)).ToList();


            var staticgeom = new List<string> { geometryName };

            var allfields =
                string.Join(",", staticgeom.Concat(attributenames).Concat(remainingfields).Select(x => string.Format("[{0}]", EscapeIdentifier(x))));

            sql.Append("(" + allfields + ") ");
            sql.Append(" VALUES (" + SpatiaLiteTypeConverter.BuildGeometry(feature.Geometry, is3d));

            foreach (var geom in attributenames)
            {
                sql.Append("," + SpatiaLiteTypeConverter.BuildGeometry((GeoAPI.Geometries.IGeometry)feature.Attributes[geom].Value, is3d));
            }

            // The comma is added only when parameters follow, so no trailing comma comes before
            // the closing bracket.
            if (remainingfields.Count() > 0)
            {
                sql.Append(",");
            }

            // E.g. fields name and pop add @name,@pop) and the caller binds values under these
            // converted names.
            sql.Append(string.Join(",", remainingfields.Select(x => ("@" + MakeValidParameterName(x)))) + ") ");

            return sql.ToString();
        }

        public static string InsertSchema(string tableName)
        {
            var sql = new StringBuilder("INSERT INTO [" + EscapeIdentifier(tableName + Constants.EXTERNAL_SCHEMA) + "] ");

            sql.Append("(name,external,internal) VALUES (@name,@external,@internal)");


            return sql.ToString();
        }


        /// <summary>
        /// The internal column has no declared type, so SQLite accepts any value type there.
        /// </summary>
        public static string CreateExteralSchema(string tableName)
        {
            var sql = new StringBuilder("");

            sql.Append("CREATE TABLE IF NOT EXISTS ");
            sql.Append("[" + EscapeIdentifier(tableName + Constants.EXTERNAL_SCHEMA) + "]");
            sql.Append("([name] TEXT, [external] TEXT, [internal]);");

            return sql.ToString();
        }

        /// <summary>
        /// Each dictionary value is the column type text, written as given. IF NOT EXISTS leaves an
        /// existing table untouched even when its columns differ.
        /// </summary>
        public static string BuildCreateTable(string tablename, IDictionary<string, string> sqlFields)
        {
            var sb = new StringBuilder();
            bool first = true;

            sb.Append("CREATE TABLE IF NOT EXISTS ");
            sb.Append("[" + EscapeIdentifier(tablename) + "]");
            sb.Append('(');

            foreach (var field in sqlFields)
            {
                if (!first)
                    sb.Append(" , ");

                sb.Append("[" + EscapeIdentifier(field.Key) + "] " + field.Value);
                first = false;
            }

            sb.Append(");");

            return sb.ToString();
        }

        internal static string Update(string tablename, IFeature f, string GeometryName, IEnumerable<string> fields, bool Is3d)
        {
            var sb = new StringBuilder("UPDATE [" + EscapeIdentifier(tablename) + "] SET ");

            sb.Append("[" + EscapeIdentifier(GeometryName) + "] = " + SpatiaLiteTypeConverter.BuildGeometry(f.Geometry, Is3d));
            foreach (var field in fields)
            {
                sb.Append(", [" + EscapeIdentifier(field) + "] = @" + (MakeValidParameterName(field)));
            }
            sb.Append(" WHERE [rowid] = @ID");

            return sb.ToString();
        }

        /// <summary>
        /// Works like the overload above but leaves the geometry column untouched.
        /// </summary>
        internal static string Update(string tablename, IFeature f, IEnumerable<string> fields)
        {
            var sb = new StringBuilder("UPDATE [" + EscapeIdentifier(tablename) + "] SET ");

            bool first = true;
            foreach (var field in fields)
            {
                if (!first)
                {
                    sb.Append(" , ");
                }

                sb.Append(" [" + EscapeIdentifier(field) + "] = @" + (MakeValidParameterName(field)));
                first = false;
            }
            sb.Append(" WHERE [rowid] = @ID");

            return sb.ToString();
        }

        /// <summary>
        /// Replaces each character outside 0-9, a-z and A-Z with _HRS_, e.g. my field becomes
        /// my_HRS_field. Because a_b, a b and a-b all become a_HRS_b, such names share one
        /// parameter.
        /// </summary>
        public static string MakeValidParameterName(string field)
        {
            return Regex.Replace(field, "[^0-9a-zA-Z]", "_HRS_");
        }

        internal static string ReadSchema(string tableName)
        {
            return "Select * from [" + EscapeIdentifier(tableName + Constants.EXTERNAL_SCHEMA) + "]";
        }
    }
}
