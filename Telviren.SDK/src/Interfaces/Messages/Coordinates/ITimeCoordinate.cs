namespace Telviren.SDK.Interfaces.Messages.Coordinates
{
    /// <summary>
    /// Base type for the coordinates that give a time.
    /// </summary>
    public interface ITimeCoordinate : ICoordinate
    {
    }
}
