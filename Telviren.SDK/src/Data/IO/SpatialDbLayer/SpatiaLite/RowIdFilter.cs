/*
 * Selects rows by explicit rowid, kept in the order given and with any duplicates.
 */
using System.Collections.Generic;
using GeoAPI.Geometries;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;
using System.Linq;

namespace Telviren.SDK.Data.IO.SpatialDbLayer.SpatiaLite
{
    public class RowIdFilter : IQueryFilter
    {
        private List<int> _ids = new List<int>();

        public RowIdFilter(int id)
        {
            _ids.Add(id);
        }

        public RowIdFilter(IEnumerable<int> ids)
        {
            _ids.AddRange(ids);
        }

        #region IQueryFilter Members

        public QueryFilter Filter => QueryFilter.ROWID;

        public string GenerateSQL(string table, string geometryName)
        {
            var ids = _ids.Select(x => x.ToString()).OfType<string>().ToList();

            // E.g. ids 3 and 7 give WHERE rowid IN ( 3,7). A repeated id is written twice but
            // matches its row once.
            return "WHERE rowid IN ( " + string.Join(",", ids) + ")";
        }

        #endregion
    }
}
