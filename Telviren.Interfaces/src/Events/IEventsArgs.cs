namespace Telviren.Interfaces.Events
{
    /// <summary>
    /// Base of the event args that the application hands to its plug-ins
    /// </summary>
    public interface IEventsArgs
    {
    }
}
