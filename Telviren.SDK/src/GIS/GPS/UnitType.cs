namespace Telviren.SDK.GIS.GPS
{
    /// <summary>
    /// Unit letter that follows an altitude or geoidal separation; NMEA only uses M.
    /// </summary>
    public enum UnitType
    {
        UnknownType,
        Meters
    }
}
