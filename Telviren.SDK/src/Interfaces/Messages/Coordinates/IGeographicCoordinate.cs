/*
 * Nullable position and attitude values, so absent parts stay null rather than zero, plus NMEA
 * text and an EPSG code.
 */
namespace Telviren.SDK.Interfaces.Messages.Coordinates
{
    public interface IGeographicCoordinate : ICoordinate
    {
        double? Latitude { get; }

        double? Longitude { get; }

        double? Altitude { get; }

        double? Roll { get; }

        double? Pitch { get; }

        double? Yaw { get; }

        string NMEA { get; }

        string EPSG { get; }
    }
}
