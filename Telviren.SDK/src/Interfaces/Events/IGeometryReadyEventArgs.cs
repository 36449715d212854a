namespace Telviren.SDK.Interfaces.Events
{
    /// <summary>
    /// Tells that the geometry being drawn is finished; it carries no data.
    /// </summary>
    public interface IGeometryReadyEventArgs
    {
    }
}
