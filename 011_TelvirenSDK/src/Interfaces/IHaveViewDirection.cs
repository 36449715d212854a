namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Raised with the new view direction, in degrees.
    /// </summary>
    public delegate void ViewChangedDelegate(float roll, float pitch, float yaw);

    public interface IHaveViewDirection
    {
        float Roll { get; }

        float Pitch { get; }

        float Yaw { get; }

        event ViewChangedDelegate ViewChangedEvent;
    }
}
