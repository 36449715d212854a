/*
 * Builds a SpatiaLite WHERE clause in two steps. It first narrows rows through the spatial index
 * with a box, then keeps those whose geometry's bounding box lies inside a shape grown by a
 * radius. The constructor stores the box, the shape and the radius, and GenerateSQL writes them
 * into the SQL on each call.
 */
using System.Globalization;
using System.Text;
using GeoAPI;
using GeoAPI.Geometries;
using NetTopologySuite;
using NetTopologySuite.IO;

namespace Telviren.SDK.Data.IO.SpatialDbLayer.SpatiaLite
{
    public class BufferQuery : IQueryFilter
    {
        private const int SRID = 4326;
        private readonly IGeometryFactory _factory;
        private readonly WKTReader _wktReader;
        private readonly WKBReader _wkbReader;
        private readonly Envelope _envelope;

        private readonly string _geom;
        private string _boundary;
        private string _rtreeBox;

        private string _buffer;

        private double _radius;

        private BufferQuery()
        {
            _factory = GeometryServiceProvider.Instance.CreateGeometryFactory(SRID);
            _wktReader = new WKTReader(_factory);
            _wkbReader = new WKBReader(_factory);
            _wktReader.HandleOrdinates = Ordinates.XY;
            _wkbReader.HandleOrdinates = Ordinates.XY;
        }

        public BufferQuery(string boundingbox, string buffer, double radius)
            : this()
        {
            // Each input WKT is read, written to WKB, read back with the XY reader and stored as
            // WKT again.
            _rtreeBox = _wkbReader.Read(_wktReader.Read(boundingbox).AsBinary()).AsText();
            _buffer = _wkbReader.Read(_wktReader.Read(buffer).AsBinary()).AsText();
            _radius = radius;
        }

        #region IQueryFilter Members

        public QueryFilter Filter => QueryFilter.BOUNDING_BOX;

        /// <summary>
        /// E.g. shape POINT (5 5) with radius 0.5 keeps a row whose box spans (5,5) to (5.2,5.2),
        /// but not one reaching (5.6,5). The radius is in the shape's coordinate units.
        /// </summary>
        public string GenerateSQL(string table, string geometryName)
        {
            var sb = new StringBuilder();

            sb.Append("WHERE TELVIREN_DB_ID IN ( ");
            sb.Append("SELECT rowid FROM SpatialIndex WHERE f_table_name='" + SpatiaLiteSQLProvider.EscapeLiteral(table) +
                      "' AND search_frame= Envelope(GeomFromText(");
            sb.Append("'" + _rtreeBox + "'");
            sb.Append("))");
            sb.Append(") AND ");
            sb.Append("Contains(Buffer(GeomFromText('");
            // The radius uses invariant culture so a comma decimal separator never reaches the
            // SQL, e.g. 0.5 stays "0.5". The geometry column name is bracket-quoted.
            sb.Append(_buffer + "')," + _radius.ToString(CultureInfo.InvariantCulture) + "),Envelope([" + SpatiaLiteSQLProvider.EscapeIdentifier(geometryName) + "])) = 1;");
            
            
            return sb.ToString();
        }

        #endregion
    }
}
