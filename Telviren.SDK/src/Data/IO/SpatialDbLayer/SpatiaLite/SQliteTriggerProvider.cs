using System.Data.SQLite;

namespace Telviren.SDK.Data.IO.SpatialDbLayer.SpatiaLite
{
    /// <summary>
    /// Keeps the bookkeeping columns of a table up to date with triggers: a new row gets its
    /// creation and modification time and its shadow geometry (the geometry in RD, EPSG:28992); a
    /// changed geometry updates the shadow geometry and marks the row's geometry dirty.
    /// </summary>
    public class SQliteTriggerProvider
    {
        private readonly SQLiteConnection _connection;

        public SQliteTriggerProvider(SQLiteConnection connection)
        {
            _connection = connection;
        }

        public void BuildTriggers(SpatiaSchema schema)
        {
            var table = "[" + SpatiaLiteSQLProvider.EscapeIdentifier(schema.TableName) + "]";
            var geometry = "[" + SpatiaLiteSQLProvider.EscapeIdentifier(schema.GeometryName) + "]";
            var shadow = "[" + Constants.SHADOW_GEOMETRY_FIELD + "]";
            var name = SpatiaLiteSQLProvider.EscapeIdentifier(schema.TableName);

            var onInsert = "UPDATE " + table + " SET " + shadow + " = Transform(NEW." + geometry + ", 28992), [" + Constants.GEOMETRY_DIRTY + "] = 0";
            if (schema.HasCreationField)
                onInsert += ", [" + Constants.CREATION_FIELD + "] = datetime('now')";
            if (schema.HasModifiedField)
                onInsert += ", [" + Constants.MODIFIED_FIELD + "] = datetime('now')";
            Execute("CREATE TRIGGER IF NOT EXISTS [" + name + "_insert] AFTER INSERT ON " + table +
                    " BEGIN " + onInsert + " WHERE rowid = NEW.rowid; END;");

            var onUpdate = "UPDATE " + table + " SET " + shadow + " = Transform(NEW." + geometry + ", 28992), [" + Constants.GEOMETRY_DIRTY + "] = 1";
            if (schema.HasModifiedField)
                onUpdate += ", [" + Constants.MODIFIED_FIELD + "] = datetime('now')";
            Execute("CREATE TRIGGER IF NOT EXISTS [" + name + "_update_geometry] AFTER UPDATE OF " + geometry + " ON " + table +
                    " BEGIN " + onUpdate + " WHERE rowid = NEW.rowid; END;");
        }

        private void Execute(string sql)
        {
            using (var command = new SQLiteCommand(sql, _connection))
            {
                command.ExecuteNonQuery();
            }
        }
    }
}
