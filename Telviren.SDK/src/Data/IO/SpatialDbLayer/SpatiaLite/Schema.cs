using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GeoAPI.Geometries;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;
using Newtonsoft.Json;

namespace Telviren.SDK.Data.IO.SpatialDbLayer.SpatiaLite
{
    /// <summary>
    /// Holds, for each field name, the .NET type, the SQL column type and a converter between them.
    /// Add and TryGetExternal take _lock, while the constructors, Convert and the projection
    /// properties read the dictionaries without it.
    /// </summary>
    public class SpatiaLiteTypeConverter
    {
        /// <summary>
        /// Keyed by field name and filled together with _converter, so Dictionary.Add throws if a
        /// name is registered twice.
        /// </summary>
        public Dictionary<string, AttributeType> _data = new Dictionary<string, AttributeType>();
        public Dictionary<string, ITypeConverter> _converter = new Dictionary<string, ITypeConverter>();

        /// <summary>
        /// Each read of these three properties builds a new dictionary from _data, so a later Add
        /// does not change a result already taken.
        /// </summary>
        public IEnumerable<KeyValuePair<string, Type>> ExternalFields =>
            _data.ToDictionary(x => x.Key, x => x.Value.External);

        public IEnumerable<KeyValuePair<string, string>> InternalFields =>
            _data.ToDictionary(x => x.Key, x => x.Value.Internal);

        /// <summary>
        /// Mapping keeps the external type as its full name, which CreateSchema stores and
        /// SchemaType later turns back into a Type.
        /// </summary>
        public Dictionary<string, Mapping> MappingNames =>
            _data.ToDictionary(x => x.Key, x => new Mapping(x.Value.External.FullName, x.Value.Internal));

        private readonly object _lock = new object();

        public SpatiaLiteTypeConverter()
        {
        }

        /// <summary>
        /// Column types come from SqliteType(name, Type): for example a double becomes REAL, and a
        /// field named COLOR becomes INTEGER whatever its type. The tableName argument is not read.
        /// </summary>
        public SpatiaLiteTypeConverter(string tableName, IEnumerable<KeyValuePair<string, Type>> schema)
            : this()
        {
            foreach (var keyValuePair in schema)
            {
                var tempAttribute = new AttributeType()
                {
                    Name = keyValuePair.Key,
                    External = keyValuePair.Value,
                    Internal = SqliteType(keyValuePair.Key, keyValuePair.Value)
                };

                _data.Add(keyValuePair.Key, tempAttribute);

                _converter.Add(keyValuePair.Key,
                    TypeConverterGenerator.Create(tempAttribute.External, tempAttribute.Internal));
            }
        }

        public void Add(AttributeType type)
        {
            lock (_lock)
            {
                // A duplicate name throws here, before _converter is touched, so the two
                // dictionaries stay in step.
                _data.Add(type.Name, type);
                _converter.Add(type.Name, TypeConverterGenerator.Create(type.External, type.Internal));
            }
        }

        /// <summary>
        /// Any failure, including an unknown name reported by the indexer, gives false with output
        /// left at null.
        /// </summary>
        public bool Convert(string name, object input, out object output)
        {
            try
            {
                output = _converter[name].Convert(input);
            }
            catch (Exception)
            {
                output = default;
                return false;
            }

            return true;
        }

        public bool TryGetExternal(string attributeName, out Type type)
        {
            // On a miss type stays typeof(bool), so callers must check the return value.
            type = typeof(bool);
            lock (_lock)
            {
                if (_data.TryGetValue(attributeName, out var att))
                {
                    type = att.External;
                    return true;
                }
            }

            return false;
        }

        public static Type SchemaType(string name)
        {
            // Type.GetType finds a stored full name only in mscorlib and this assembly, so the
            // interface types and Color are matched by full name as a fallback.
            var t = Type.GetType(name);
            if (t != null) return t;

            if (name.Equals(typeof(Color).FullName))
            {
                return typeof(Color);
            }

            if (name.Equals("GeoAPI.Geometries.IGeometry"))
            {
                return typeof(GeoAPI.Geometries.IGeometry);
            }

            if (name.Equals("Telviren.SDK.Interfaces.Geometries.IGeometry"))
            {
                return typeof(Telviren.SDK.Interfaces.Geometries.IGeometry);
            }

            return null;
        }

        /// <summary>
        /// Turns a table_info type name back into .NET. The checks are exact and case-sensitive, so
        /// "integer" or "VARCHAR(20)" return null, and a column named COLOR is Color whatever its
        /// type.
        /// </summary>
        public static Type SqliteType(string name, string type)
        {
            if (name.Equals("COLOR"))
            {
                return typeof(Color);
            }
            
            if (type.Equals("TEXT"))
            {
                return typeof(string);
            }

            if (type.Equals("INTEGER"))
            {
                return typeof(int);
            }

            if (type.Equals("REAL"))
            {
                return typeof(System.Double);
            }

            if (type.Equals("GEOMETRY"))
            {
                return typeof(Telviren.SDK.Interfaces.Geometries.IGeometry);
            }

            if (type.Equals("DATETIME"))
            {
                return typeof(DateTime);
            }
            
            return null;
        }

        /// <summary>
        /// The order of the checks matters: the COLOR name wins over the type, and
        /// t.IsAssignableFrom(typeof(Guid)) is also true for object, so an object field maps to
        /// TEXT first. For example long gives INTEGER, float gives REAL, DateTime gives DATETIME,
        /// and any unmatched type gives TEXT.
        /// </summary>
        public static string SqliteType(string name, Type t)
        {
            if (name.Equals("COLOR"))
                return "INTEGER";
            
            if (t.IsAssignableFrom(typeof(Guid)))
                return "TEXT";
            if (typeof(Int64).IsAssignableFrom(t))
                return "INTEGER";
            if (typeof(DateTime).IsAssignableFrom(t))
                return "DATETIME";
            if (typeof(Int32).IsAssignableFrom(t))
                return "INTEGER";
            if (typeof(Int16).IsAssignableFrom(t))
                return "INTEGER";
            if (typeof(int).IsAssignableFrom(t))
                return "INTEGER";

            if (t.IsAssignableFrom(typeof(Double)) || t == typeof(Single) || t == typeof(Decimal))
                return "REAL";
            if (t.IsAssignableFrom(typeof(Color)))
                return "INTEGER";
            if (IsGeometryField(t))
                return "GEOMETRY";
            if (t.IsAssignableFrom(typeof(string)))
                return "TEXT";

            return "TEXT";
        }

        /// <summary>
        /// True only for the five reserved column names; only the key is compared, never the type.
        /// </summary>
        internal static bool IsTelvirenField(KeyValuePair<string, Type> x)
        {
            if (Constants.CREATION_FIELD.Equals(x.Key))
                return true;
            if (Constants.MODIFIED_FIELD.Equals(x.Key))
                return true;
            if (Constants.GEOMETRY_DIRTY.Equals(x.Key))
                return true;
            if (Constants.SHADOW_GEOMETRY_FIELD.Equals(x.Key))
                return true;
            if (Constants.ID_FIELD.Equals(x.Key))
                return true;
            return false;
        }

        /// <summary>
        /// Matches the SDK geometry interface or any type it can be assigned to, and matches the
        /// GeoAPI interface only by its full name.
        /// </summary>
        public static bool IsGeometryField(Type t)
        {
            return t.IsAssignableFrom(typeof(Interfaces.Geometries.IGeometry)) || t.FullName.Equals("GeoAPI.Geometries.IGeometry");
        }

        /// <summary>
        /// Binds the GeomFromText text built by BuildGeometry. Here the name gets its @ prefix
        /// without passing through MakeValidParameterName.
        /// </summary>
        public static SQLiteParameter Parameter(Interfaces.Geometries.IGeometry geom, string name, bool Is3D)
        {
            return new SQLiteParameter("@" + name, BuildGeometry(geom, Is3D));
        }

        /// <summary>
        /// COLOR values are stored as their ARGB integer and Guids as text, matching the INTEGER
        /// and TEXT columns that SqliteType gives them. A COLOR attribute whose value is not a
        /// Color throws InvalidCastException.
        /// </summary>
        public static SQLiteParameter Parameter(IAttribute attribute)
        {
            var value = attribute.Value;
            if (attribute.Name.Equals("COLOR"))
            {
                value = ((Color) attribute.Value).ToArgb();
            }

            if (attribute.Value is Guid)
            {
                value = attribute.Value.ToString();
            }
            return new SQLiteParameter("@" + SpatiaLiteSQLProvider.MakeValidParameterName(attribute.Name), value);
        }

        public static SQLiteParameter Parameter(string name, string value)
        {
            return new SQLiteParameter("@" + SpatiaLiteSQLProvider.MakeValidParameterName(name), value);
        }

        public static SQLiteParameter Parameter(string name, object value)
        {
            return new SQLiteParameter("@" + SpatiaLiteSQLProvider.MakeValidParameterName(name), value);
        }

        public static string BuildGeometry(Interfaces.Geometries.IGeometry g, bool Is3D)
        {
            // Produces SQL text of the form GeomFromText('POINT (1 2)',SRID), with the geometry's
            // own SRID appended.
            return "GeomFromText('" + GeometryString(g.ToString(), Is3D) + "'," + g.SRID + ")";
        }

        public static string BuildGeometry(GeoAPI.Geometries.IGeometry g, bool Is3D)
        {
            // The Z tag is decided from the first coordinate only: a Z that is not NaN marks the
            // geometry as 3D. First throws on a geometry with no coordinates.
            return "GeomFromText('" + GeometryString(g.AsText(), double.IsNaN(g.Coordinates.First().Z) == false) +
                   "'," + g.SRID + ")";
        }
        
        /// <summary>
        /// The exponent group is not optional, so only numbers in scientific notation match and
        /// plain decimals are left as they are.
        /// </summary>
        static readonly Regex GeometryStringPattern = new Regex(@"[-+]?[0-9]*\.?[0-9]+([eE][-+]?[0-9]+)",
            RegexOptions.Compiled);
        /// <summary>
        /// Returns a float string of the point coordinates.
        /// </summary>
        private static string ReplaceScientificNotation(Match m)
        {
            // "F20" always writes 20 decimal places. The invariant culture keeps a point as the
            // decimal separator.
            return Double.Parse(m.Value.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture).ToString("F20", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Take "POINT (1.5E-07 2)" with Is3D true. The '(' is at index 6 and Substring(0,5) is
        /// "POINT", giving "POINT Z (1.5E-07 2)". The regex then rewrites the exponent number as
        /// 0.00000015000000000000. The input must contain '(' with one character, usually a space,
        /// before it.
        /// </summary>
        private static string GeometryString(string geometry, bool Is3D)
        {
            if (Is3D)
            {
                var index = geometry.IndexOf('(');
                geometry = geometry.Substring(0, index - 1) + " Z " + geometry.Substring(index, geometry.Length - index);
            }

            return GeometryStringPattern.Replace(geometry, ReplaceScientificNotation);
        }

    }

    /// <summary>
    /// Describes one table's columns through several filtered views, which stay null until Resolve
    /// finds at least one field.
    /// </summary>
    public class SpatiaSchema
    {
        private SQLiteConnection _connection;
        private string _tableName;
        public bool HasSchema { get; set; }
        public bool HasModifiedField { get; private set; }
        public bool HasCreationField { get; private set; }
        public string TableName => _tableName;
        public string GeometryName { get; set; }

        public IEnumerable<KeyValuePair<string, Type>> UpdateSchema { get; private set; }
        public IEnumerable<KeyValuePair<string, Type>> FullSchema { get; private set; }

        public IEnumerable<KeyValuePair<string, Type>> InsertSchema { get; private set; }

        public IEnumerable<KeyValuePair<string, Type>> ClientSchema { get; private set; }

        public SpatiaSchema(string tableName, SQLiteConnection connection)
        {
            _connection = connection;
            _tableName = tableName;
            HasSchema = false;
        }

        public void Resolve()
        {
            // If the schema table reads without error but has no rows, the result is an empty
            // converter rather than null. Then no fallback to table_info happens and HasSchema
            // ends false.
            var schema = ResolveSchemaTable();
            if (schema != null)
            {
                FullSchema = schema.ExternalFields;
            }
            else
            {
                FullSchema = ResolveTable();
            }

            HasSchema = FullSchema != null && FullSchema.Count() > 0;

            if (HasSchema)
            {
                // These Where calls are deferred, so each enumeration re-filters the list copied
                // here. InsertSchema drops only the id. UpdateSchema also drops creation time,
                // geometry columns, the dirty flag, modified time and shadow geometry.
                InsertSchema = FullSchema.ToList().Where(x => x.Key != Constants.ID_FIELD);
                UpdateSchema = FullSchema.ToList().Where(x =>
                    x.Key != Constants.ID_FIELD && x.Key != Constants.CREATION_FIELD
                                                && SpatiaLiteTypeConverter.IsGeometryField(x.Value) == false
                                                && x.Key != Constants.GEOMETRY_DIRTY
                    && x.Key != Constants.MODIFIED_FIELD
                    && x.Key != Constants.SHADOW_GEOMETRY_FIELD
                    );

                HasModifiedField = FullSchema.Any(x => x.Key.Equals(Constants.MODIFIED_FIELD));
                HasCreationField = FullSchema.Any(x => x.Key.Equals(Constants.CREATION_FIELD));

                // Keeps the geometry, dirty flag and shadow geometry columns, but hides the id and
                // both timestamps.
                ClientSchema = FullSchema.Where(x =>
                    x.Key != Constants.ID_FIELD && x.Key != Constants.CREATION_FIELD &&
                    x.Key != Constants.MODIFIED_FIELD);
            }
        }

        internal SpatiaLiteTypeConverter ResolveSchemaTable()
        {
            var schema = new SpatiaLiteTypeConverter();

            try
            {
                // Each row needs string columns external, internal and name. A missing table, a
                // null value or a repeated name throws, and the method returns null. SchemaType
                // gives a null External for a type name it cannot resolve.
                var command = new SQLiteCommand(SpatiaLiteSQLProvider.ReadSchema(_tableName), _connection);
                var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    var et = SpatiaLiteTypeConverter.SchemaType((string) reader["external"]);
                    var it = (string) reader["internal"];
                    var n = (string) reader["name"];
                    var attribute = new AttributeType()
                    {
                        Name = n,
                        External = et,
                        Internal = it
                    };

                    schema.Add(attribute);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return null;
            }
            

            return schema;
        }

        internal IEnumerable<KeyValuePair<string, Type>> ResolveTable()
        {
            // Closing brackets are doubled so the name stays one bracket-quoted identifier: a]b
            // becomes [a]]b]. A missing table yields no rows and an empty list.
            var expression = "pragma table_info([" + _tableName.Replace("]", "]]") + "]);";
            var cmd = new SQLiteCommand(expression, _connection);
            var read = cmd.ExecuteReader();
            List<KeyValuePair<string, Type>> list = new List<KeyValuePair<string, Type>>();
            bool hasId = false;
            while (read.Read())
            {
                var rt = SpatiaLiteTypeConverter.SqliteType((string) read["name"], (string) read["type"]);
                list.Add(new KeyValuePair<string, Type>((string) read["name"], rt));
                // Set after any column, so ID_FIELD of type int is appended whenever the table has
                // at least one column, after the columns in table order.
                hasId = true;
            }

            if (hasId)
            {
                list.Add(new KeyValuePair<string, Type>(Constants.ID_FIELD, typeof(int)));
            }

            return list;
        }

        internal SpatiaLiteTypeConverter CreateSchema(IEnumerable<KeyValuePair<string, Type>> extrnl)
        {
            try
            {
                // Creates the schema table, then writes one row per field with its name, external
                // type full name and SQL type. Any failure returns null, and rows inserted before
                // it are not removed here.
                var createExternalSchemaCmd = SpatiaLiteSQLProvider.CreateExteralSchema(_tableName);
                var cmd = new SQLiteCommand(createExternalSchemaCmd, _connection);
                cmd.ExecuteNonQuery();
                var internalSchema = new SpatiaLiteTypeConverter(TableName, extrnl);
                foreach (var keyValuePair in internalSchema.MappingNames)
                {
                    // The statement text is the same for every field; only the three bound values
                    // change.
                    var insertColumn = SpatiaLiteSQLProvider.InsertSchema(TableName);
                    var insertCmd = new SQLiteCommand(insertColumn, _connection)
                    {
                        Parameters =
                        {
                            SpatiaLiteTypeConverter.Parameter("name", keyValuePair.Key),
                            SpatiaLiteTypeConverter.Parameter("external", keyValuePair.Value.External),
                            SpatiaLiteTypeConverter.Parameter("internal", keyValuePair.Value.Internal)
                        }
                    };
                    insertCmd.ExecuteNonQuery();
                }

                return internalSchema;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return null;
            }
        }
    }
}
