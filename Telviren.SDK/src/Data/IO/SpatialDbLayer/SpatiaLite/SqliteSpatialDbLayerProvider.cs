/*
 * Stores and reads GIS features in a SQLite file with the SpatiaLite extension, one table per
 * layer. Open creates or opens the file, turns on foreign keys, loads mod_spatialite and writes
 * SpatiaLite metadata into an empty database; it must come before every other call, and Close or
 * Dispose ends it. Each table's geometry column, SRID, dimension, schema and type converter are
 * built on first use by TryFindBuildProperties and cached in _tableProperties, which table
 * creation, inserts, updates, retrieval and Schema consult. Features are written through SQL text
 * from SpatiaLiteSQLProvider, with attribute values bound as parameters after ValidateAttributes
 * checks them, and are read back from WKB into Layer objects.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.Linq;
using System.IO;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;
using LayerInternal = Telviren.SDK.Data.Entities.Layer;
using IGeometry = GeoAPI.Geometries.IGeometry;

namespace Telviren.SDK.Data.IO.SpatialDbLayer.SpatiaLite
{
    /// <summary>
    /// Works over one SQLite connection at a time; the public insert, update, delete and retrieve
    /// methods take _lock so their commands don't interleave on it.
    /// </summary>
    public class SqliteSpatialDbLayerProvider : ISpatialDbLayerProvider, IDisposable
    {
        /// <summary>
        /// Monitor lock, which is reentrant on one thread, so batch Update can call single Update,
        /// and GeometryChanged can call Retrieve, while the lock is already held.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// Set by Open and cleared by Close; every command in the class runs on it.
        /// </summary>
        private SQLiteConnection _connection;

        /// <summary>
        /// When true, reads select rowid under the ID field name and add it to each feature as an
        /// attribute.
        /// </summary>
        public bool UseIDField { get; set; }

        /// <summary>
        /// Chooses XYZ or XY for the main geometry column in CreateTable and is passed to the
        /// geometry update SQL; the per-table flag read from geometry_columns is kept separately in
        /// TableProperties.
        /// </summary>
        public bool Is3d { get; set; }

        /// <summary>
        /// SRID given to the main geometry column of tables made by CreateTable; existing tables
        /// keep the SRID read from geometry_columns.
        /// </summary>
        public int SRID { get; set; }

        /// <summary>
        /// Last geometry column name set by CreateTable or InspectGeometry, shared across all
        /// tables; per-table code uses the TableProperties copy instead.
        /// </summary>
        public string GeometryName { get; set; }

        /// <summary>
        /// A fresh list on each access, containing only BUFFER.
        /// </summary>
        public IEnumerable<QueryFilter> SupportedFilters { get { return new List<QueryFilter>() { QueryFilter.BUFFER }; } }


        Dictionary<string, IEnumerable<KeyValuePair<string, Type>>> _tableSchemas = new Dictionary<string, IEnumerable<KeyValuePair<string, Type>>>();
        /// <summary>
        /// Cache of table properties keyed by exact, case-sensitive table name; entries are added
        /// on first lookup and are not removed by this class.
        /// </summary>
        Dictionary<string, TableProperties> _tableProperties = new Dictionary<string, TableProperties>();

        /// <summary>
        /// Defaults: 3D geometries, rowid exposed as the ID field, and SRID 4326 for new tables.
        /// </summary>
        public SqliteSpatialDbLayerProvider()
        {
            UseIDField = true;
            Is3d = true;
            SRID = 4326;
        }

        /// <summary>
        /// Closes and disposes the connection and clears the field, so Open must run again before
        /// any further call.
        /// </summary>
        public void Close()
        {
            _connection.Close();
            _connection.Dispose();
            _connection = null;
        }

        public bool Open(FileInfo url, bool create)
        {
            // With create false a missing file fails to open instead of being made.
            _connection = new SQLiteConnection("Data Source=" + url.FullName + ";Version=3;Pooling=True;FailIfMissing=" + !create + ";");
            _connection.Open();

            // Enable referential integrity when using FKs
            ExecuteNonQuery("PRAGMA foreign_keys = ON");

            // Load the extensions
            LoadAvailableExtensions();
            InitializeSpatialite();
            // Open either returns true or throws; there is no path that returns false.
            return true;
        }

        private void LoadAvailableExtensions()
        {
            try
            {

                // Extensions must be enabled first; SQL's load_extension() stays unauthorised in
                // System.Data.SQLite, so the extension is loaded through the connection.
                _connection.EnableExtensions(true);
                _connection.LoadExtension("mod_spatialite");
            }
            catch (SQLiteException se)
            {
                // The original SQLiteException is kept as the inner exception, and the message
                // names the process's current directory.
                throw new SQLiteException("Could not load extension Please ensure it is available in " + Environment.CurrentDirectory, se);

            }
        }



        /// <summary>
        /// Any exception from the truncate statement is caught and discarded, so the result is true
        /// either way.
        /// </summary>
        public bool TruncateTable(string name)
        {
            try
            {
                ExecuteNonQuery(SpatiaLiteSQLProvider.Truncate(name));
                return true;
            }
            catch (Exception)
            {
            }
            return true;
        }

        private void InitializeSpatialite()
        {

            using (SQLiteCommand checkDataCommand = _connection.CreateCommand())
            {
                checkDataCommand.CommandText = SpatiaLiteSQLProvider.AllSqliteMaster;
                // AllSqliteMaster is read as a long; only a zero result is treated as an empty
                // database and gets InitMetaData, so reopening a file that already has content
                // does not initialise it again.
                var mycount = (long)checkDataCommand.ExecuteScalar();
                if (mycount == 0) // no data at all, must initialize
                {
                    using (SQLiteCommand command = _connection.CreateCommand())
                    {
                        command.CommandText = SpatiaLiteSQLProvider.InitMetaData;
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        public int ExecuteNonQuery(string cmd)
        {
            using (SQLiteCommand c = _connection.CreateCommand())
            {
                c.CommandText = cmd;
                return c.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Creates the table for a layer: plain columns through CREATE TABLE, geometry columns
        /// through SpatiaLite, then the schema and triggers. Nothing is created unless table
        /// properties can be found or built, and that outcome is what it returns.
        /// </summary>
        public bool CreateTable(string tableName, IEnumerable<KeyValuePair<string, Type>> fields)
        {
            TableProperties prop = null;

            // Fields flagged by IsTelvirenField are dropped; every table then gets creation and
            // modification times, a geometry-dirty flag and a shadow geometry.
            List<KeyValuePair<string, Type>> myfields = fields.Where(x => !SpatiaLiteTypeConverter.IsTelvirenField(x)).ToList();
            myfields.Add(new KeyValuePair<string, Type>(Constants.CREATION_FIELD, typeof(DateTime)));
            myfields.Add(new KeyValuePair<string, Type>(Constants.MODIFIED_FIELD, typeof(DateTime)));
            myfields.Add(new KeyValuePair<string, Type>(Constants.GEOMETRY_DIRTY, typeof(bool)));
            myfields.Add(new KeyValuePair<string, Type>(Constants.SHADOW_GEOMETRY_FIELD, typeof(IGeometry)));

            // For a new table the cache entry is built here, before the table exists; the steps
            // below overwrite its geometry name, SRID, converter and schema in place, so later
            // calls see the new layout.
            bool exit = TryFindBuildProperties(tableName, out prop);
            if (exit)
            {
                var schema = new SpatiaSchema(tableName, _connection);
                Dictionary<string, string> columnList = new Dictionary<string, string>();
                // Geometry-typed fields are left out of CREATE TABLE; their columns are added
                // afterwards with AddGeometryColumn.
                foreach (KeyValuePair<string, Type> col in myfields.Where(x => !SpatiaLiteTypeConverter.IsGeometryField(x.Value)))
                {
                    columnList.Add(col.Key, SpatiaLiteTypeConverter.SqliteType(col.Key, col.Value));
                }
                if (columnList.Count == 0)
                {
                    columnList.Add(Constants.NO_FIELDS_FIELDNAME, Constants.NO_FIELDS_FIELDTYPE);
                }
                var createTableQuery = SpatiaLiteSQLProvider.BuildCreateTable(tableName, columnList);


                SQLiteCommand cmd = new SQLiteCommand(createTableQuery, _connection);
                cmd.ExecuteNonQuery();
                string dimension = Is3d ? "XYZ" : "XY";
                // The main geometry is the first geometry-typed field in the caller's list other
                // than the shadow field; default(KeyValuePair) has a null Key, which marks that no
                // such field was found.
                var geometryData = fields.Where(x => (SpatiaLiteTypeConverter.IsGeometryField(x.Value) && x.Key != Constants.SHADOW_GEOMETRY_FIELD)).FirstOrDefault();

                if (geometryData.Key != null)
                {
                    GeometryName = geometryData.Key;
                }
                else
                {
                    GeometryName = Constants.DEFAULT_GEOM_NAME;
                    // The default geometry field is appended so that CreateSchema below includes
                    // it.
                    myfields.Add(new KeyValuePair<string, Type>(GeometryName, typeof(IGeometry)));
                }
                schema.GeometryName = GeometryName;
                prop.GeometryName = GeometryName;
                prop.SRID = SRID;


                // First add geometryColumn, but to nothing else
                cmd = new SQLiteCommand(SpatiaLiteSQLProvider.AddGeometryColumn(tableName, GeometryName, SRID, dimension), _connection);
                cmd.ExecuteNonQuery();

                // The spatial index is built on the main geometry column only after
                // AddGeometryColumn has added it; the shadow geometry gets no index.
                cmd = new SQLiteCommand(SpatiaLiteSQLProvider.CreateSpatialIndex(tableName, GeometryName), _connection);
                cmd.ExecuteNonQuery();

                // The shadow column always uses SRID 28992 and XYZ, whatever SRID and Is3d are set
                // to.
                cmd = new SQLiteCommand(SpatiaLiteSQLProvider.AddGeometryColumn(tableName, Constants.SHADOW_GEOMETRY_FIELD, 28992, "XYZ"), _connection);
                cmd.ExecuteNonQuery();

                // Initialize a new schema connected to this table

                prop.SpatiaLiteTypeConverter = schema.CreateSchema(myfields);

                // Triggers are built from the schema only after CreateSchema and Resolve have both
                // run on it.
                schema.Resolve();
                var provider = new SQliteTriggerProvider(_connection);
                provider.BuildTriggers(schema);
                prop.Schema = schema;
            }

            return exit;
        }

        /// <summary>
        /// Returns cached properties for a table or builds them: geometry name, SRID and dimension
        /// from geometry_columns, the resolved schema, and a converter over the full schema. A
        /// built entry is cached even when geometry_columns has no row for the table. Any exception
        /// is written to the console and gives false, with props left null as TryGetValue set it.
        /// </summary>
        private bool TryFindBuildProperties(string tableName, out TableProperties props)
        {
            bool exit = true;
            if (_tableProperties.TryGetValue(tableName, out props)) return true;
            try
            {


                var tableProps = new TableProperties(tableName);
                exit &= InspectGeometry(tableProps);
                tableProps.Schema = new SpatiaSchema(tableName, _connection);
                tableProps.Schema.Resolve();
                tableProps.SpatiaLiteTypeConverter = new SpatiaLiteTypeConverter(tableName, tableProps.Schema.FullSchema);
                _tableProperties.Add(tableName, tableProps);
                props = tableProps;
                return true;
            }
            catch (Exception e) { Console.WriteLine(e); }

            return false;
        }

        /// <summary>
        /// Returns an UPDATE for the row whose rowid equals the feature's ID attribute, or null
        /// when properties are missing or nothing needs writing. A geometry that differs from the
        /// stored one selects the SQL that also writes geometry; otherwise only validated
        /// attributes are written. ValidateAttributes runs first and can throw on a type mismatch.
        /// </summary>
        private SQLiteCommand BuildFeatureUpdate(string tablename, IFeature f)
        {
            TableProperties prop = null;
            if (TryFindBuildProperties(tablename, out prop))
            {
                List<string> validatedAttributes = ValidateAttributes(prop, f);
                SQLiteCommand updateCommand = null;
                if (GeometryChanged(tablename, f))
                {
                    updateCommand = new SQLiteCommand(SpatiaLiteSQLProvider.Update(prop.TableName, f, prop.GeometryName, validatedAttributes, Is3d), _connection);
                }
                else if (validatedAttributes.Any())
                {
                    updateCommand = new SQLiteCommand(SpatiaLiteSQLProvider.Update(prop.TableName, f, validatedAttributes), _connection);
                }
                else
                {
                    return null;
                }
                // GetId narrows a long ID with Convert.ToInt32, which throws OverflowException
                // above Int32.MaxValue.
                int id = GetId(f.Attributes.Where(x => x.Name.Equals(Constants.ID_FIELD)).FirstOrDefault().Value);
                // Only validated attributes are bound, and MODIFIED_FIELD never is.
                foreach (var attribute in f.Attributes.Where(x => x.Name != Constants.MODIFIED_FIELD))
                {
                    if (validatedAttributes.Contains(attribute.Name))
                    {
                        updateCommand.Parameters.Add(SpatiaLiteTypeConverter.Parameter(attribute));
                    }
                }
                // @ID selects the row to update.
                updateCommand.Parameters.Add(new SQLiteParameter("@ID", id));
                return updateCommand;
            }
            return null;
        }

        /// <summary>
        /// Check for validity of attributes, when buildSchema is off all attributes are excepted at inserting
        /// If not validate, the external schema must be consulted for type checking
        /// </summary>
        /// <param name="prop">The props.</param>
        /// <param name="f">The f.</param>
        /// <returns></returns>
        /// <exception cref="System.InvalidOperationException"></exception>
        private List<string> ValidateAttributes(TableProperties prop, IFeature f)
        {
            List<string> validatedAttributes = new List<string>();
            // valSchema holds the feature's own attribute names that appear, case-insensitively,
            // in the update schema, minus id, select, where and rowid; attributes outside it are
            // neither checked nor written.
            List<string> valSchema = Filter(prop.Schema.UpdateSchema, f).ToList();
            Type output;
            foreach (var attribute in f.Attributes)
            {
                if (valSchema.Contains(attribute.Name))
                {
                    if (prop.SpatiaLiteTypeConverter.TryGetExternal(attribute.Name, out output))
                    {
                        // Types are compared by their SQLite storage type, not by their .NET type.
                        // For example, two .NET types that map to the same SQLite type pass. A
                        // null Value passes and is stored as NULL.
                        if (attribute.Value == null || SpatiaLiteTypeConverter.SqliteType(attribute.Name, attribute.Value.GetType()).Equals(SpatiaLiteTypeConverter.SqliteType(attribute.Name, output)))
                        {
                            validatedAttributes.Add(attribute.Name);
                        }
                        else
                        {
                            throw new InvalidOperationException("Type mismatch, '" + attribute.Name + "' should be of type " + output.ToString() + ", is of type " + attribute.Value.GetType().ToString() + ".\n");
                        }
                    }
                    else
                    {
                        // An attribute in the update schema that has no external type always fails
                        // the whole call.
                        throw new InvalidOperationException("Type mismatch, '" + attribute.Name + "' is of type " + attribute.Value.GetType().ToString() + ", no external type defined.\n");
                    }
                }
            }
            return validatedAttributes;
        }


        /// <summary>
        /// Loads the stored row through Retrieve with a RowIdFilter on the feature's ID and
        /// compares the two geometries by their string form. If the lookup does not give exactly
        /// one feature, for example because the stored geometry is NULL and retrieval skips that
        /// row, it logs and reports a change, so the geometry gets rewritten.
        /// </summary>
        private bool GeometryChanged(string tablename, IFeature f)
        {
            int id = GetId(f.Attributes.Where(x => x.Name.Equals(Constants.ID_FIELD)).FirstOrDefault().Value);
            var filter = new RowIdFilter(id);
            var layer = Retrieve(tablename, filter);
            if (layer.Features.Count == 1)
            {
                var g = layer.Features.ElementAt(0).Geometry;
                return !g.ToString().Equals(f.Geometry.ToString());
            }
            Console.WriteLine("Error at SqliteSpatialDbLayerProvider::GeometryChanged ");
            return true;
        }


        /// <summary>
        /// Matching is case-insensitive, but the feature's own spelling is returned. Example:
        /// schema keys NAME and RowId with attributes name and rowid give only name, because rowid
        /// is a special. A null schema gives an empty list.
        /// </summary>
        private IEnumerable<string> Filter(IEnumerable<KeyValuePair<string, Type>> schema, IFeature f)
        {
            List<string> schemaNames = new List<string>();
            List<string> finalList = new List<string>();
            // specials handled by sql directly 
            List<string> specials = new List<string>() { "id", "select", "where", "rowid" };
            if (schema != null)
            {
                schemaNames.AddRange(schema.Select(x => x.Key.ToLower()).Except(specials));

                foreach (var att in f.Attributes)
                {
                    if (schemaNames.Contains(att.Name.ToLower()))
                    {
                        finalList.Add(att.Name);
                    }
                }
            }
            return finalList;
        }

        /// <summary>
        /// Builds the INSERT for one feature from its validated attributes and binds each of them
        /// as a parameter except the shadow geometry; returns null when table properties are
        /// unavailable. ValidateAttributes may throw here, and InternalInsert catches it.
        /// </summary>
        SQLiteCommand InsertCommand(string tableName, IFeature f)
        {
            TableProperties prop = null;
            if (TryFindBuildProperties(tableName, out prop))
            {
                List<string> attributeNames = ValidateAttributes(prop, f);
                SQLiteCommand cmd = new SQLiteCommand(SpatiaLiteSQLProvider.Insert(tableName, f, prop.GeometryName, attributeNames, prop, true), _connection);
                foreach (IAttribute attribute in f.Attributes)
                {
                    if (attributeNames.Contains(attribute.Name) && attribute.Name != Constants.SHADOW_GEOMETRY_FIELD)
                    {
                        cmd.Parameters.Add(SpatiaLiteTypeConverter.Parameter(attribute));
                    }

                }
                return cmd;
            }
            return null;

        }

        /// <summary>
        /// Single insert under the lock, without an explicit transaction; returns the new rowid, or
        /// 0 on failure.
        /// </summary>
        public int Insert(string tableName, IFeature f)
        {
            lock (_lock)
            {
                return InternalInsert(tableName, f);
            }
        }

        /// <summary>
        /// Inserts all features in one transaction, and the list follows their order. A feature
        /// whose insert fails is logged and gives 0 in the list, while the rest still commit.
        /// </summary>
        public List<int> Insert(string tableName, IEnumerable<IFeature> features)
        {
            var ids = new List<int>();



            lock (_lock)
            {
                using (SQLiteTransaction transaction = _connection.BeginTransaction())
                {
                    foreach (var f in features)
                    {
                        ids.Add(InternalInsert(tableName, f));
                    }
                    transaction.Commit();
                }
            }
            return ids;
        }

        /// <summary>
        /// Returns the new row's id, or 0 when properties are missing or any step inside the try
        /// fails; such failures are written to the console.
        /// </summary>
        private int InternalInsert(string tableName, IFeature f)
        {
            TableProperties prop = null;
            // NaN Z values are set to 0 in the caller's own geometry before it is written.
            foreach (var coord in f.Geometry.Coordinates)
            {
                if (double.IsNaN(coord.Z)) coord.Z = 0;
            }

            if (TryFindBuildProperties(tableName, out prop))
            {
                try
                {
                    SQLiteCommand cmd = InsertCommand(tableName, f);
                    cmd.ExecuteNonQuery();
                    // last_insert_rowid() is per connection; the lock keeps other inserts from
                    // this provider from running between the insert and this read.
                    var getIdCmd = new SQLiteCommand("select last_insert_rowid()", _connection);
                    object result = getIdCmd.ExecuteScalar();
                    return GetId(result);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }


                return 0;
            }
            else
            {
                return 0;
            }
        }


        /// <summary>
        /// Accepts an ID as a long, the type SQLite returns for integers, or as an int; any other
        /// type makes the unboxing cast throw InvalidCastException.
        /// </summary>
        private int GetId(object id)
        {
            if (id.GetType() == typeof(long))
            {
                return Convert.ToInt32((long)id);
            }
            else
            {
                return (int)id;
            }
        }

        /// <summary>
        /// Does nothing unless the feature has an ID attribute. It builds the UPDATE under the lock
        /// and runs it only when BuildFeatureUpdate returns a command, and type mismatches from
        /// ValidateAttributes reach the caller.
        /// </summary>
        public void Update(string tableName, IFeature f)
        {


            if (f != null)
            {
                if (f.Attributes != null)
                {
                    if (f.Attributes.Any(x => x.Name.Equals(Constants.ID_FIELD)))
                    {
                        lock (_lock)
                        {
                            var cmd = BuildFeatureUpdate(tableName, f);
                            if (cmd != null)
                            {
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }


        }

        /// <summary>
        /// All updates share one transaction; if any Update throws, Commit is skipped and disposing
        /// the transaction rolls back the whole batch.
        /// </summary>
        public void Update(string tableName, IEnumerable<IFeature> features)
        {
            lock (_lock)
            {
                using (SQLiteTransaction transaction = _connection.BeginTransaction())
                {
                    foreach (var f in features)
                    {
                        Update(tableName, f);
                    }
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Deletes the row whose rowid equals the ID attribute, and ignores features without one.
        /// The table name is bracket-quoted with ] doubled, and the id is bound as a parameter.
        /// </summary>
        public void Delete(string tableName, IFeature f)
        {
            if (f != null)
            {
                if (f.Attributes != null)
                {
                    if (f.Attributes.Any(x => x.Name.Equals(Constants.ID_FIELD)))
                    {
                        object id = f.Attributes.Where(x => x.Name.Equals(Constants.ID_FIELD)).First().Value;
                        string q = "DELETE FROM [" + tableName.Replace("]", "]]") + "] WHERE [rowid]=@ID;";
                        lock (_lock)
                        {
                            SQLiteCommand cmd = new SQLiteCommand(q, _connection);
                            cmd.Parameters.Add(new SQLiteParameter("@ID", id));
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
        }

        public ILayer Retrieve(string tableName)
        {
            return Retrieve(tableName, null);
        }

        /// <summary>
        /// Reads under the lock; a null filter returns every row.
        /// </summary>
        public ILayer Retrieve(string tableName, IQueryFilter filter)
        {
            lock (_lock)
            {
                return InternalRetrieve(tableName, filter);
            }
        }

        private ILayer InternalRetrieve(string tableName, IQueryFilter filter)
        {
            TableProperties prop = null;
            // The return value is ignored. If the lookup fails, prop is null and the property
            // accesses below throw.
            TryFindBuildProperties(tableName, out prop);

            // Columns come from the table's client schema, so only columns listed there are read.
            var schema = Schema(tableName, true, false);
            LayerInternal layer = new LayerInternal(tableName);
            string command = BuildSelectionQuery(schema, tableName);
            if (filter != null)
            {
                // The filter's SQL is appended to the SELECT text and is given the table's
                // geometry column name.
                command += filter.GenerateSQL(tableName, prop.GeometryName);
            }

            SQLiteCommand cmd = new SQLiteCommand(command, _connection);
            SQLiteDataReader reader = cmd.ExecuteReader();
            var converter = prop.SpatiaLiteTypeConverter;

            while (reader.Read())
            {
                // Rows with a NULL geometry are skipped entirely, along with their attributes and
                // ID.
                if (reader[prop.GeometryName] != DBNull.Value)
                {
                    var wkb = (byte[])reader[prop.GeometryName];
                    // The geometry arrives as WKB bytes and is tagged with the SRID read from
                    // geometry_columns.
                    var f = layer.Features.Add(wkb, prop.SRID);
                    foreach (var a in schema)
                    {
                        // Only a column named exactly COLOR is decoded by TryGetColor; if decoding
                        // fails, the attribute is left off.
                        if (a.Key.Equals("COLOR"))
                        {
                            Color myColor = Color.Silver;

                            if (TryGetColor(reader, a.Key, out myColor))
                            {
                                f.Attributes.Add(a.Key, myColor);
                            }
                        }
                        else
                        {

                            // The geometry column is matched case-insensitively and not added as
                            // an attribute; NULL values give no attribute, and values the
                            // converter cannot map are kept as read.
                            if (!a.Key.Equals(prop.GeometryName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                object output = null;
                                object internalObject = reader[a.Key];
                                if (!(internalObject is System.DBNull))
                                {
                                    if (converter.Convert(a.Key, internalObject, out output))
                                    {
                                        f.Attributes.Add(a.Key, output);
                                    }
                                    else
                                    {
                                        f.Attributes.Add(a.Key, internalObject);
                                    }
                                }
                            }
                        }
                    }
                    if (UseIDField)
                    {
                        // Reads the rowid alias that BuildSelectionQuery adds when UseIDField is
                        // on.
                        f.Attributes.Add(Constants.ID_FIELD, reader[Constants.ID_FIELD]);
                    }
                }
            }

            return layer;
        }

        /// <summary>
        /// Tries the get color.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="key">The key.</param>
        /// <param name="myColor">The color.</param>
        /// <returns></returns>
        private bool TryGetColor(SQLiteDataReader reader, string key, out Color myColor)
        {
            myColor = Color.FromArgb(0, 0, 0);
            try
            {
                // The column must hold an integer, read as long, whose low 32 bits are packed
                // ARGB. Example: 4286611584 (0xFF808080) becomes int -8355712, an opaque colour
                // with red, green and blue each 128. Any other stored type makes the cast throw,
                // which gives false.
                myColor = Color.FromArgb((int)((long)reader[key] & 0xffffffff));
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the cached client schema when the table has one, and otherwise an empty list,
        /// including when properties cannot be built.
        /// </summary>
        public IEnumerable<KeyValuePair<string, Type>> Schema(string tableName, bool includeGeometryTypes, bool includeFieldId)
        {
            TableProperties prop = null;
            if (TryFindBuildProperties(tableName, out prop))
            {
                if (prop.Schema.HasSchema)
                {
                    return prop.Schema.ClientSchema;
                }
            }
            return new List<KeyValuePair<string, Type>>();
        }

        /// <summary>
        /// With UseIDField on, rowid is selected under the ID field name so retrieval can read it
        /// back.
        /// </summary>
        private string BuildSelectionQuery(IEnumerable<System.Collections.Generic.KeyValuePair<string, System.Type>> schema, string tableName)
        {
            if (UseIDField)
            {
                return SpatiaLiteSQLProvider.Select(schema, tableName, new List<string> { SpatiaLiteSQLProvider.FieldAs("rowid", Constants.ID_FIELD) });

            }
            return SpatiaLiteSQLProvider.Select(schema, tableName);
        }

        /// <summary>
        /// Reads the table's row in geometry_columns and copies its geometry column, SRID and
        /// dimension into prop. SQLite's LIKE ignores ASCII case and treats % and _ as wildcards,
        /// and the loop stops after the first row. With no row nothing is set and the result is
        /// still true; exceptions are logged and give false.
        /// </summary>
        private bool InspectGeometry(TableProperties prop)
        {
            string q = "SELECT * FROM geometry_columns where f_table_name like @tableName";
            SQLiteCommand cmd = new SQLiteCommand(q, _connection);
            cmd.Parameters.Add(new SQLiteParameter("@tableName", prop.TableName));
            SQLiteDataReader reader = cmd.ExecuteReader();
            try
            {
                while (reader.Read())
                {
                    // This also sets the provider-wide GeometryName.
                    this.GeometryName = (string)reader["f_geometry_column"];
                    prop.GeometryName = GeometryName;
                    int sridOrdinal = reader.GetOrdinal("srid");
                    int dimensionOrdinal = reader.GetOrdinal("coord_dimension");
                    // The SRID column's reported type decides the getter: Int64, Int32, or
                    // otherwise Int16.
                    Type srid_type = reader.GetFieldType(sridOrdinal);
                    Type change_type = reader.GetFieldType(dimensionOrdinal);
                    if (srid_type == typeof(System.Int64))
                    {
                        prop.SRID = (int)reader.GetInt64(sridOrdinal);
                    }
                    else if (srid_type == typeof(Int32))
                    {
                        prop.SRID = reader.GetInt32(sridOrdinal);
                    }
                    else
                    {
                        prop.SRID = reader.GetInt16(sridOrdinal);
                    }
                    try
                    {
                        // coord_dimension may be text such as XYZ, which counts as 3D when it
                        // contains Z; if it is an integer, the string cast throws and the value 3
                        // means 3D.
                        prop.Is3D = ((string)reader["coord_dimension"]).Contains('Z');
                        break;
                    }
                    catch (Exception)
                    {
                        prop.Is3D = reader.GetInt64(dimensionOrdinal) == 3;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Exceptions from Close are discarded, so calling Dispose after Close, when _connection is
        /// null, does not throw.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
