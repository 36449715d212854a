using System;
using System.Collections.Generic;
using System.IO;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.IO.SpatialDbLayer
{
    /// <summary>
    /// Storage of layers as tables of a spatial database: one feature a row, the geometry in a
    /// geometry column and the attributes in the other columns.
    /// </summary>
    public interface ISpatialDbLayerProvider : IDisposable
    {
        int SRID { get; set; }

        string GeometryName { get; set; }

        bool Is3d { get; set; }

        bool UseIDField { get; set; }

        IEnumerable<QueryFilter> SupportedFilters { get; }

        /// <summary>
        /// Opens the database; with create false a file that does not exist is an error.
        /// </summary>
        bool Open(FileInfo url, bool create);

        void Close();

        bool CreateTable(string tableName, IEnumerable<KeyValuePair<string, Type>> fields);

        bool TruncateTable(string name);

        IEnumerable<KeyValuePair<string, Type>> Schema(string tableName, bool includeGeometryTypes, bool includeFieldId);

        int Insert(string tableName, IFeature f);

        List<int> Insert(string tableName, IEnumerable<IFeature> features);

        void Update(string tableName, IFeature f);

        void Update(string tableName, IEnumerable<IFeature> features);

        void Delete(string tableName, IFeature f);

        ILayer Retrieve(string tableName);

        ILayer Retrieve(string tableName, IQueryFilter filter);
    }
}
