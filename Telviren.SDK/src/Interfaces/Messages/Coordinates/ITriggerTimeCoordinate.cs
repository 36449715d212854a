/*
 * Same stamp and TimeSource pair as IPtsTimeCoordinate, for trigger times.
 */
namespace Telviren.SDK.Interfaces.Messages.Coordinates
{
    public interface ITriggerTimeCoordinate : ITimeCoordinate, ICoordinate
    {
        ulong Stamp { get; set; }

        TimeSource Source { get; set; }
    }
}
