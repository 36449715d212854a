/*
 * Base attribute identified only by a read-only string Id.
 */
namespace Telviren.SDK.Interfaces.Messages.Attributes
{
    public interface IAttribute
    {
        string Id { get; }
    }
}
