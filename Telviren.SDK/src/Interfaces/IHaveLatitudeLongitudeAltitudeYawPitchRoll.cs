namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// A position on the earth with an orientation, e.g. where a view or layer is seen from.
    /// </summary>
    public interface IHaveLatitudeLongitudeAltitudeYawPitchRoll
    {
        void SetLongitudeLatitudeAltitudeYawPitchRoll(double longitude, double latitude, double altitude, double yaw, double pitch, double roll);

        double Latitude { get; }

        double Longitude { get; }

        double Altitude { get; }

        double Yaw { get; }

        double Pitch { get; }

        double Roll { get; }
    }
}
