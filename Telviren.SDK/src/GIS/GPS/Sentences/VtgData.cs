namespace Telviren.SDK.GIS.GPS.Sentences
{
    /// <summary>
    /// Ground vector (VTG) of a reading. GPSReading recognises VTG messages but does not parse
    /// them (speed and course come from RMC), so a reading keeps this empty object.
    /// </summary>
    public class VtgData
    {
    }
}
