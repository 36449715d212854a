namespace Telviren.SDK.Interfaces.Events
{
    /// <summary>
    /// Common base of the SDK's event data interfaces.
    /// </summary>
    public interface IEventArgs
    {
    }
}
