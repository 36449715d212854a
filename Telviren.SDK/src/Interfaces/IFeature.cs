using Telviren.SDK.Interfaces.Geometries;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Geometry with named attributes. Replacing the geometry raises FeatureChanged; selecting it
    /// raises FeatureSelected.
    /// </summary>
    public interface IFeature
    {
        IGeometry Geometry { get; set; }

        IAttributesTable Attributes { get; set; }

        bool Selected { get; set; }

        event FeatureChangedEventHandler FeatureChanged;

        event FeatureSelectedEventHandler FeatureSelected;
    }

    /// <summary>
    /// Makes features from well-known text or binary, stamped with the given SRID.
    /// </summary>
    public interface IFeatureFactory
    {
        IFeature Feature();

        IFeature Feature(IGeometry geom);

        IFeature Feature(string wkt, int srid);

        IFeature Feature(string wkt, int srid, IAttributesTable attributes);

        IFeature Feature(byte[] wkb, int srid);

        IFeature Feature(byte[] wkb, int srid, IAttributesTable attributes);
    }

    /// <summary>
    /// Puts features into a collection, possibly changing them on the way.
    /// </summary>
    public interface IFeatureInserter
    {
        int Count { get; }

        IFeature Add(string wkt, int srid);

        IFeature Add(string wkt, int srid, IAttributesTable attributes);

        IFeature Add(byte[] wkb, int srid);

        IFeature Add(byte[] wkb, int srid, IAttributesTable attributes);

        IFeature Add(IFeature feature);

        void Remove(IFeature feature);

        void Clear();
    }
}
