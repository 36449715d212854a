using Telviren.SDK.Interfaces.Events;

namespace Telviren.SDK.Interfaces
{
    public delegate void FeatureAddedEventHandler(object sender, IFeatureAddedEventArgs args);

    public delegate void FeatureChangedEventHandler(object sender, IFeatureChangedEventArgs args);

    public delegate void FeatureRemovedEventHandler(object sender, IFeatureRemovedEventArgs args);

    public delegate void FeatureRemovedFromLayerEventHandler(object sender, IFeatureRemovedFromLayerEventArgs args);

    public delegate void FeatureSelectedEventHandler(object sender, IFeatureSelectedEventArgs args);

    /// <summary>
    /// A feature was added; Layer is null when the collection belongs to no layer.
    /// </summary>
    public interface IFeatureAddedEventArgs
    {
        ILayer Layer { get; }

        IFeature Feature { get; }
    }

    /// <summary>
    /// A feature's geometry or attributes changed.
    /// </summary>
    public interface IFeatureChangedEventArgs
    {
        ILayer Layer { get; }

        IFeature Feature { get; }
    }

    /// <summary>
    /// A feature was selected or deselected.
    /// </summary>
    public interface IFeatureSelectedEventArgs
    {
        ILayer Layer { get; }

        IFeature Feature { get; }
    }

    public interface ILayerAddedEventArgs
    {
        ILayer Layer { get; }
    }

    public interface ILayerRemovedEventArgs
    {
        ILayer Layer { get; }
    }

    public interface ILayerChangedEvent
    {
        ILayer Layer { get; set; }
    }
}
