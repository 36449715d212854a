/*
 * Feature inserter that forwards each call unchanged to a feature collection. The extension method
 * builds one over a layer's Features, so adds, removes and clears act directly on that layer's
 * collection without any coordinate conversion.
 */
using System.Collections.Generic;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;

namespace Telviren.SDK.Data.Entities.Inserters.Features
{
    public static class BaseInserterExtension
    {
        /// <summary>
        /// The collection is read from the layer once, when the inserter is created.
        /// </summary>
        public static IFeatureInserter BaseInserter(this ILayer layer)
        {
            return new BaseInserter(layer.Features);
        }
    }

    public class BaseInserter : IFeatureInserter
    {
        private IFeatureCollection _collection;
        public BaseInserter(IFeatureCollection collection)
        {
            _collection = collection;
        }

        /// <summary>
        /// Reads the wrapped collection on each call, so the value reflects changes made through
        /// any path.
        /// </summary>
        public int Count
        {
            get { return _collection.Count; }
        }

        public IFeature Add(string wkt, int srid)
        {
            return _collection.Add(wkt, srid);
        }

        public IFeature Add(string wkt, int srid, IAttributesTable attributes)
        {
            return _collection.Add(wkt, srid, attributes);
        }

        public IFeature Add(byte[] wkb, int srid)
        {
            return _collection.Add(wkb, srid);
        }

        public IFeature Add(byte[] wkb, int srid, IAttributesTable attributes)
        {
            return _collection.Add(wkb, srid, attributes);
        }

        public IFeature Add(IFeature features)
        {
            return _collection.Add(features);
        }

        public void Remove(IFeature feature)
        {
            _collection.Remove(feature);
        }

        public void Clear()
        {
            _collection.Clear();
        }
    }
}
