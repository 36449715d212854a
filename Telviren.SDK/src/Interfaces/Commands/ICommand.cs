/*
 * Generic command whose payload is an untyped object that callers cast as needed.
 */
namespace Telviren.SDK.Interfaces.Commands
{
    public interface ICommand
    {
        object Data { get; set; }
    }
}
