/*
 * Event identified by free-form type and id strings.
 */
namespace Telviren.SDK.Interfaces.Messages.Events
{
    public interface IGenericEvent : IEvent
    {
        string Type { get; }
        string Id { get; }
    }
}
