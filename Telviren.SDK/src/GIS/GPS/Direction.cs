namespace Telviren.SDK.GIS.GPS
{
    /// <summary>
    /// Hemisphere letter of a latitude, longitude or magnetic variation; Unknown when the field
    /// was empty.
    /// </summary>
    public enum Direction
    {
        Unknown,
        North,
        South,
        East,
        West
    }
}
