using System.Collections.Generic;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Camera setup of a recording (a .hsf file): its camera servers and their windows.
    /// </summary>
    public interface ICameraServerConfiguration
    {
        string Name { get; set; }

        string Description { get; set; }

        /// <summary>
        /// Mount orientation of the camera rig in degrees; null counts as 0.
        /// </summary>
        decimal? GlobalYaw { get; set; }

        decimal? GlobalPitch { get; set; }

        decimal? GlobalRoll { get; set; }

        /// <summary>
        /// Height of the cameras above the ground in metres.
        /// </summary>
        decimal? CameraHeight { get; set; }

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
