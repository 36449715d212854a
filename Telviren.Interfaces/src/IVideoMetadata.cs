using System;

namespace Telviren.Interfaces
{
    /// <summary>
    /// interface for metadata
    /// </summary>
    public interface IVideoMetadata
    {
        /// <summary>
        /// Altitude
        /// </summary>
        decimal Altitude { get; set; }

        /// <summary>
        /// Azimuth
        /// </summary>
        decimal Azimuth { get; set; }

        /// <summary>
        /// Indicates whether GPS was used
        /// </summary>
        bool Gps_Used { get; set; }

        /// <summary>
        /// Latitude
        /// </summary>
        decimal Latitude { get; set; }

        /// <summary>
        /// Longitude
        /// </summary>
        decimal Longitude { get; set; }

        /// <summary>
        /// Pitch in Degrees
        /// </summary>
        decimal Pitch { get; set; }

        /// <summary>
        /// Roll in Degrees
        /// </summary>
        decimal Roll { get; set; }

        /// <summary>
        /// Number of satellites
        /// </summary>
        int Satellites_Num { get; set; }

        /// <summary>
        /// Time Stamp
        /// </summary>
        DateTime Stamp { get; set; }

        /// <summary>
        /// Raw NMEA as String
        /// </summary>
        string NMEA { get; set; }
    }
}
