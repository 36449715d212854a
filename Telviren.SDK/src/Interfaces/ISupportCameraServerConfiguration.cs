namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Takes a camera configuration to show.
    /// </summary>
    public interface ISupportCameraServerConfiguration
    {
        ICameraServerConfiguration CameraServerConfiguration { set; }
    }
}
