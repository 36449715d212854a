/*
 * Event payload for an added feature and its layer, both settable after construction.
 */
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Events
{
    public class FeaturesAddedEvent : IFeatureAddedEventArgs
    {
        public ILayer Layer { get; set; }

        public IFeature Feature { get; set; }
    }
}
