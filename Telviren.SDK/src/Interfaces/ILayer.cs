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

        bool Editable { get; set; }

        /// <summary>
        /// Only visible layers are drawn.
        /// </summary>
        bool Visible { get; set; }

        /// <summary>
        /// Only selectable layers take part in picking features on screen.
        /// </summary>
        bool Selectable { get; set; }

        event FeatureAddedEventHandler FeatureAdded;

        event FeatureChangedEventHandler FeatureChanged;

        event FeatureRemovedFromLayerEventHandler FeatureRemoved;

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
