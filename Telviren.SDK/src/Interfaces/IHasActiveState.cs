using Telviren.SDK.Interfaces.Events;

namespace Telviren.SDK.Interfaces
{
    public delegate void ActiveStateChangedEventHandler(object sender, IActiveStateChangedEventArgs args);

    /// <summary>
    /// A tool that can be switched on and off, and tells when it is.
    /// </summary>
    public interface IHasActiveState
    {
        event ActiveStateChangedEventHandler ActiveStateChanged;
    }
}
