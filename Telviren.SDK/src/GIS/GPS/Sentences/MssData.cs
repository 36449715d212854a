namespace Telviren.SDK.GIS.GPS.Sentences
{
    /// <summary>
    /// Beacon receiver signal strength (MSS) of a reading. GPSReading recognises MSS messages but
    /// does not parse them, so a reading keeps this empty object.
    /// </summary>
    public class MssData
    {
    }
}
