/*
 * Builds a SpatiaLite WHERE clause that keeps rows whose bounding box lies fully inside the convex
 * hull of a given shape. Constructors store the shape as WKT; when it arrives as WKB or an SDK
 * geometry, it is already hulled. One constructor also stores a separate index box. GenerateSQL
 * narrows rows through the SpatialIndex with that box, or with the shape's own envelope when no
 * box was given, and then applies the hull test.
 */
using System.Text;
using GeoAPI;
using GeoAPI.Geometries;
using NetTopologySuite;
using NetTopologySuite.IO;


namespace Telviren.SDK.Data.IO.SpatialDbLayer.SpatiaLite
{
    public class ConvexHullQuery : IQueryFilter
    {
        private const int SRID = 4326;
        private readonly IGeometryFactory _factory;
        private readonly WKTReader _wktReader;
        private readonly WKBReader _wkbReader;
        private readonly string _rtreeBox;
        private readonly string _geom;
        private ConvexHullQuery()
        {
            _factory = GeometryServiceProvider.Instance.CreateGeometryFactory(SRID);
            _wktReader = new WKTReader(_factory);
            _wkbReader = new WKBReader(_factory);
            _wktReader.HandleOrdinates = Ordinates.XY;
            _wkbReader.HandleOrdinates = Ordinates.XY;
        }

        public ConvexHullQuery(byte[] geom)
            : this()
        {
            // The hull of an already convex shape is the shape itself, so taking the hull here and
            // again in the SQL gives the same result.
            _geom = _wkbReader.Read(geom).ConvexHull().AsText();
        }

        public ConvexHullQuery(string geom)
            : this()
        {
            // With this constructor the index box stays null, so GenerateSQL uses the shape as the
            // search WKT.
            _geom = _wktReader.Read(geom).AsText();
        }

        public ConvexHullQuery(Telviren.SDK.Interfaces.Geometries.IGeometry geom)
            : this()
        {
            _geom = _wkbReader.Read(geom.ToWkb(false)).ConvexHull().AsText();
        }

        public ConvexHullQuery(string boundingbox, string buffer)
            : this()
        {
            _rtreeBox = _wkbReader.Read(_wktReader.Read(boundingbox).AsBinary()).AsText();
            _geom = _wkbReader.Read(_wktReader.Read(buffer).AsBinary()).AsText();
        }

        #region IQueryFilter Members

        public QueryFilter Filter => QueryFilter.CONVEXHULL;

        public string GenerateSQL(string table, string geometryName)
        {
            var sb = new StringBuilder();

            sb.Append("WHERE TELVIREN_DB_ID IN ( ");
            sb.Append("SELECT rowid FROM SpatialIndex WHERE f_table_name='" + SpatiaLiteSQLProvider.EscapeLiteral(table) +
                      "' AND search_frame= Envelope(GeomFromText(");
            // Without a stored box, the Envelope of the shape itself serves as the index search
            // frame.
            sb.Append("'" + (_rtreeBox ?? _geom) + "'");
            sb.Append("))");
            sb.Append(") AND ");
            // E.g. for an L-shaped polygon the hull fills the inner corner, so a row whose box
            // sits in that corner still matches.
            sb.Append("Contains(ConvexHull(GeomFromText('");
            sb.Append(_geom + "')),Envelope([" + SpatiaLiteSQLProvider.EscapeIdentifier(geometryName) + "])) = 1;");
            
            
            return sb.ToString();
        }

        #endregion
    }
}
