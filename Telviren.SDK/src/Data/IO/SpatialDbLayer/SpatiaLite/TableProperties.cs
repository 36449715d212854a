namespace Telviren.SDK.Data.IO.SpatialDbLayer.SpatiaLite
{
    /// <summary>
    /// What the provider knows of one table: its geometry column, SRID and dimension as the
    /// spatial metadata gives them, its schema and the converters of its columns.
    /// </summary>
    public class TableProperties
    {
        public TableProperties(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; private set; }

        public string GeometryName { get; set; }

        public int SRID { get; set; }

        public bool Is3D { get; set; }

        public SpatiaSchema Schema { get; set; }

        public SpatiaLiteTypeConverter SpatiaLiteTypeConverter { get; set; }
    }
}
