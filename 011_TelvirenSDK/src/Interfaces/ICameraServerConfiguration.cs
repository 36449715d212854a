using System.Collections.Generic;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Camera setup of a recording (a .hsf file): its camera servers and their windows.
    /// </summary>
    public interface ICameraServerConfiguration
    {
        /// <summary>
        /// Path of the file the configuration was read from.
        /// </summary>
        string FileLocation { get; set; }

        /// <summary>
        /// The camera servers in file order.
        /// </summary>
        IEnumerable<ICameraServer> CameraServerCollection { get; }

        /// <summary>
        /// Adds a camera server to the configuration.
        /// </summary>
        void AddCameraServer(ICameraServer cameraServer);
    }
}
