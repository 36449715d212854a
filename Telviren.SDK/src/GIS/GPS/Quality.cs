namespace Telviren.SDK.GIS.GPS
{
    /// <summary>
    /// GGA fix quality indicator; the numbers are the field's own values, so a receiver's higher
    /// codes (RTK and so on) pass through the cast unnamed.
    /// </summary>
    public enum Quality
    {
        Invalid = 0,
        Fix = 1,
        Differential = 2,
        Sensitive = 3
    }
}
