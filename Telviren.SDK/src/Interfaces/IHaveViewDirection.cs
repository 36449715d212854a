/*
 * Exposes a view's current orientation as single-precision angles, with a change notification.
 */
namespace Telviren.SDK.Interfaces
{
    public interface IHaveViewDirection
    {
        float Roll { get; }

        float Pitch { get; }

        float Yaw { get; }

        event ViewChangedDelegate ViewChangedEvent;
    }
}
