namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// A camera server of a setup, holding the configuration of its camera windows.
    /// </summary>
    public interface ICameraServer
    {
        /// <summary>
        /// Kind of server, e.g. "LadyBug" for a spherical camera with built-in masks.
        /// </summary>
        string Type { get; set; }

        /// <summary>
        /// The windows of this server's cameras.
        /// </summary>
        ICameraWindowConfiguration CameraWindowConfig { get; }
    }
}
