namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// A geographic point: latitude and longitude in degrees, altitude in metres.
    /// </summary>
    public class GisPoint
    {
        public double Lat { get; set; }

        public double Lon { get; set; }

        public double Alt { get; set; }
    }
}
