/*
 * Mutable event payload carrying the Active and Ready flags, both settable after construction.
 */
using Telviren.SDK.Interfaces.Events;

namespace Telviren.SDK.Data.Events
{
    public class ActiveStateChangedEvent : IActiveStateChangedEventArgs 
    {
        public bool Active { get; set; }
        public bool Ready { get; set; }
    }
}
