/*
 * Builds a SpatiaLite WHERE clause that keeps up to a set number of rows nearest a given shape.
 * Only rows whose spatial index entry meets a search box are ranked. Rows outside that box are
 * never returned, even when fewer than the limit are found inside it. GenerateSQL uses the shape,
 * box and limit stored by the three-argument constructor.
 */
using GeoAPI;
using GeoAPI.Geometries;
using GeoAPI.Operation.Buffer;
using NetTopologySuite;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using NetTopologySuite.Operation.Buffer;
using NetTopologySuite.Simplify;
using System.Text;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.IO.SpatialDbLayer.SpatiaLite
{
    public class NearestNeighbourQuery : IQueryFilter
    {
        private const int SRID = 4326;
        private readonly IGeometryFactory _factory;
        private readonly WKTReader _wktReader;
        private readonly WKBReader _wkbReader;
        private readonly string _geom;
        private readonly string _bbox;
        private int _limit;

        public NearestNeighbourQuery()
        {
            _factory = GeometryServiceProvider.Instance.CreateGeometryFactory(SRID);
            _wktReader = new WKTReader(_factory);
            _wkbReader = new WKBReader(_factory);
            _wktReader.HandleOrdinates = Ordinates.XY;
            _wkbReader.HandleOrdinates = Ordinates.XY;
        }

        public NearestNeighbourQuery(string bbox, string geom, int limit)
            : this()
        {
            _geom = _wktReader.Read(geom).AsText();
            _bbox = _wktReader.Read(bbox).AsText();
            _limit = limit;
        }

        #region IQueryFilter Members

        public QueryFilter Filter => QueryFilter.NEAREST_NEIGHBOUR;

        public string GenerateSQL(string table, string geometryName)
        {
            var sb = new StringBuilder();

            sb.Append("WHERE TELVIREN_DB_ID IN ( ");
            // The inner query computes each candidate's Distance to the shape and sorts ascending,
            // and the outer LIMIT keeps the first ids. E.g. with limit 3 and ten rows in the box,
            // the three closest ids remain.
            sb.Append("SELECT SS.NEWID FROM (");
            sb.Append("SELECT rowid as NEWID,");
            sb.Append("Distance([" + SpatiaLiteSQLProvider.EscapeIdentifier(geometryName) + "],GeomFromText('" + _geom + "')) AS DIST ");
            sb.Append("from  [" + SpatiaLiteSQLProvider.EscapeIdentifier(table) + "] ");
            sb.Append("WHERE  NEWID IN  ( SELECT rowid FROM SpatialIndex WHERE f_table_name='" + SpatiaLiteSQLProvider.EscapeLiteral(table) +
                      "' AND search_frame= Envelope(GeomFromText(");
            sb.Append("'" + _bbox + "'");
            sb.Append(")))");
            sb.Append("ORDER BY DIST ) AS SS");
            // In SQLite a limit of 0 returns no rows and a negative limit sets no cap.
            sb.Append(" LIMIT " + _limit + " ) ");

            return sb.ToString();
        }

          #endregion
    }
}
