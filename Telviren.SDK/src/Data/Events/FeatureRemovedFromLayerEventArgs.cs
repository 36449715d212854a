/*
 * Adds the layer the feature was removed from to the removed-feature payload. Both values are
 * fixed at construction, so one object serves either interface's handlers.
 */
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Events;

namespace Telviren.SDK.Data.Events
{
    public class FeatureRemovedFromLayerEventArgs :
        FeatureRemovedEventArgs,
        IFeatureRemovedFromLayerEventArgs
    {
        public ILayer Layer { get; private set; }

        public FeatureRemovedFromLayerEventArgs(IFeature feature, ILayer layer)
            : base(feature) 
        {
            Layer = layer;
        }
    }
}
