/*
 * Event arguments for a removed feature, with a variant that also names the layer it left.
 */
namespace Telviren.SDK.Interfaces.Events
{
    public interface IFeatureRemovedEventArgs : IEventArgs
    {
        IFeature Feature { get; }
    }

    public interface IFeatureRemovedFromLayerEventArgs : IFeatureRemovedEventArgs
    {
        ILayer Layer { get; }
    }
}
