namespace Telviren.SDK.Interfaces.Events
{
    /// <summary>
    /// Base type for the data of the SDK's events.
    /// </summary>
    public interface IEventArgs
    {
    }
}
