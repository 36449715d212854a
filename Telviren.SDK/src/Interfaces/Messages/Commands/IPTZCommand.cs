/*
 * Command carrying an ICameraControl request with lens, orientation and preset actions.
 */
using Telviren.SDK.Interfaces.Camera;

namespace Telviren.SDK.Interfaces.Messages.Commands
{
    public interface IPTZCommand : ICommand
    {
        ICameraControl CameraControl { get; }
    }
}
