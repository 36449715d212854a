namespace Telviren.SDK.Data.IO.SpatialDbLayer
{
    /// <summary>
    /// Kinds of selection a spatial database layer can be asked for.
    /// </summary>
    public enum QueryFilter
    {
        LOCAL_BOUNDING_BOX,
        BOUNDING_BOX,
        BUFFER,
        CONVEXHULL,
        NEAREST_NEIGHBOUR,
        ROWID
    }

    /// <summary>
    /// Selection on a table: GenerateSQL gives the clause appended to the SELECT, starting with
    /// its own keyword, or an empty string when the filter selects in memory.
    /// </summary>
    public interface IQueryFilter
    {
        QueryFilter Filter { get; }

        string GenerateSQL(string tablename, string geometryName);
    }

    /// <summary>
    /// Turns a value as the database stores it into the value a feature attribute holds.
    /// </summary>
    public interface ITypeConverter
    {
        object Convert(object input);
    }
}
