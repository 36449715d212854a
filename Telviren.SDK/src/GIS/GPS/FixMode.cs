namespace Telviren.SDK.GIS.GPS
{
    /// <summary>
    /// GSA mode field: M for manual (forced 2D or 3D), A for automatic 2D/3D switching.
    /// </summary>
    public enum FixMode
    {
        Unknown,
        Manual,
        Automatic
    }
}
