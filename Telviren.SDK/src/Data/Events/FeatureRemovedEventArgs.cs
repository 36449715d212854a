/*
 * Event payload for a removed feature. The constructor fixes the feature, and it is read-only
 * afterwards.
 */
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Events;

namespace Telviren.SDK.Data.Events
{
    public class FeatureRemovedEventArgs : IFeatureRemovedEventArgs 
    {
        public IFeature Feature { get; private set; }

        public FeatureRemovedEventArgs(IFeature feature)
        {
            this.Feature = feature;
        }
    }
}
