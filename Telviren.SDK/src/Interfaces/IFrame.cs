using System;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Position, orientation and time of one frame of a recording.
    /// </summary>
    public interface IFrame
    {
        /// <summary>
        /// The recording the frame belongs to.
        /// </summary>
        IRecordingInfo Recording { get; }

        Guid Id { get; set; }

        DateTime Stamp { get; set; }

        double Latitude { get; set; }

        double Longitude { get; set; }

        double Altitude { get; set; }

        double Heading { get; set; }

        double Azimuth { get; set; }

        double Roll { get; set; }

        double Pitch { get; set; }

        double Quality { get; set; }

        byte NumberOfSatallites { get; set; }

        /// <summary>
        /// The NMEA sentence the position came from; null when there is none.
        /// </summary>
        string NMEA { get; set; }

        /// <summary>
        /// Orientation as a quaternion; null when the recording has none.
        /// </summary>
        IPose Pose { get; set; }
    }
}
