/*
 * A layer's features that callers can enumerate and add to from well-known text or binary stamped
 * with an SRID, from a bare geometry, or as whole features.
 */
using System.Collections.Generic;
using Telviren.SDK.Interfaces.Geometries;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Features of a layer, with events for each addition, change, removal and selection.
    /// </summary>
    public interface IFeatureCollection : IEnumerable<IFeature>
    {
        int Count { get; }

        event FeatureAddedEventHandler FeatureAdded;

        event FeatureChangedEventHandler FeatureChanged;

        event FeatureRemovedEventHandler FeatureRemoved;

        event FeatureSelectedEventHandler FeatureSelected;

        IFeature Add(string wkt, int srid);

        IFeature Add(string wkt, int srid, IAttributesTable attributes);

        IFeature Add(byte[] wkb, int srid);

        IFeature Add(byte[] wkb, int srid, IAttributesTable attributes);

        /// <summary>
        /// Unlike IFeatureInserter, this collection also takes a bare geometry.
        /// </summary>
        IFeature Add(IGeometry geom);

        IFeature Add(IFeature feature);

        void Remove(IFeature feature);

        void Clear();
    }
}
