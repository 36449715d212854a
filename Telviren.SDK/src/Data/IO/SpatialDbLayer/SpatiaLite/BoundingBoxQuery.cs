/*
 * Builds a SpatiaLite WHERE clause that keeps rows whose spatial index entry meets the bounding
 * box of a given shape. Each constructor parses the shape from WKB, WKT or an SDK geometry,
 * reduces it to its envelope and keeps that as WKT text. GenerateSQL then places the text in a
 * SpatialIndex subquery.
 */
using System.Text;
using GeoAPI;
using GeoAPI.Geometries;
using GeoAPI.Operation.Buffer;
using NetTopologySuite;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using NetTopologySuite.Operation.Buffer;
using NetTopologySuite.Simplify;


namespace Telviren.SDK.Data.IO.SpatialDbLayer.SpatiaLite
{
    public class BoundingBoxQuery : IQueryFilter
    {
        private const int SRID = 4326;
        private readonly IGeometryFactory _factory;
        private readonly WKTReader _wktReader;
        private readonly WKBReader _wkbReader;

        private readonly string _geom;

        /// <summary>
        /// Shared setup for every public constructor: an SRID 4326 factory and readers that handle
        /// only X and Y.
        /// </summary>
        private BoundingBoxQuery()
        {
            _factory = GeometryServiceProvider.Instance.CreateGeometryFactory(SRID);
            _wktReader = new WKTReader(_factory);
            _wkbReader = new WKBReader(_factory);
            _wktReader.HandleOrdinates = Ordinates.XY;
            _wkbReader.HandleOrdinates = Ordinates.XY;
        }

        public BoundingBoxQuery(byte[] geom)
            : this()
        {
            // E.g. LINESTRING (0 0, 2 1) gives the rectangle from (0,0) to (2,1), while a single
            // point stays a point.
            _geom = _wkbReader.Read(geom).Envelope.AsText();
        }

        public BoundingBoxQuery(string geom)
            : this()
        {
            _geom = _wktReader.Read(geom).Envelope.AsText();
        }

        public BoundingBoxQuery(Telviren.SDK.Interfaces.Geometries.IGeometry geom)
            : this()
        {
            // Round-trips the SDK geometry through WKB into an NTS geometry before taking its
            // envelope.
            _geom = _wkbReader.Read(geom.ToWkb(false)).Envelope.AsText();
        }

        #region IQueryFilter Members

        public QueryFilter Filter => QueryFilter.BOUNDING_BOX;

        public string GenerateSQL(string tablename, string geometryName)
        {
            var sb = new StringBuilder();

            sb.Append("WHERE TELVIREN_DB_ID IN ( ");
            // Only the table name is escaped as a literal here. The SpatialIndex virtual table
            // returns rowids whose indexed box overlaps the search frame, and these are compared
            // with the TELVIREN_DB_ID column.
            sb.Append("SELECT rowid FROM SpatialIndex WHERE f_table_name='" + SpatiaLiteSQLProvider.EscapeLiteral(tablename) +
                      "' AND search_frame= Envelope(GeomFromText(");
            sb.Append("'" + _geom + "'");
            sb.Append("))");
            sb.Append(")");

            return sb.ToString();
        }

        #endregion
    }
}
