namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// A camera server of a setup, holding the configuration of its camera windows.
    /// </summary>
    public interface ICameraServer
    {
        /// <summary>
        /// The windows of this server's cameras.
        /// </summary>
        ICameraWindowConfiguration CameraWindowConfig { get; }
    }
}
