/*
 * Event payload pairing a changed feature with its layer; both can be set freely.
 */
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Events
{
    public class FeatureChangedEvent : IFeatureChangedEventArgs
    {
        public ILayer Layer { get; set; }
        public IFeature Feature { get; set; }
    }
}
