/*
 * Selection payload. The parameterless constructor leaves Feature and Layer null, and the other
 * sets only Feature, so Layer must be assigned separately.
 */
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Events;

namespace Telviren.SDK.Data.Events
{
    public class FeatureSelectedEventArgs : IFeatureSelectedEventArgs
    {
        public FeatureSelectedEventArgs()
        {}

        public FeatureSelectedEventArgs(IFeature feature)
        {
            Feature = feature;
        }

        public ILayer Layer { get; set; }
        public IFeature Feature { get; set; }
    }
}
