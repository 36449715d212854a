/*
 * Event arguments carrying two independent settable flags, active and ready.
 */
namespace Telviren.SDK.Interfaces.Events
{
    public interface IActiveStateChangedEventArgs : IEventArgs
    {
        bool Active { get; set; }

        bool Ready { get; set; }
    }
}
