namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Named set of features; the feature events of its collection are raised again with this
    /// layer named in the event data.
    /// </summary>
    public interface ILayer
    {
        string Name { get; set; }

        IFeatureCollection Features { get; }

        event FeatureAddedEventHandler FeatureAdded;

        event FeatureChangedEventHandler FeatureChanged;

        event FeatureRemovedEventHandler FeatureRemoved;

        event FeatureSelectedEventHandler FeatureSelected;
    }

    /// <summary>
    /// Makes empty layers.
    /// </summary>
    public interface ILayerFactory
    {
        ILayer Layer(string name);
    }
}
