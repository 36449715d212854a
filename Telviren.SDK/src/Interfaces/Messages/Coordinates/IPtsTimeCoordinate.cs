/*
 * Stamp-based time coordinate tagged with its TimeSource: grabber, device or unknown, which is the
 * default zero.
 */
namespace Telviren.SDK.Interfaces.Messages.Coordinates
{
    public enum TimeSource
    {
        UNKNOWN_TIMESOURCE,
        Grabber,
        Device
    }

    public interface IPtsTimeCoordinate : ITimeCoordinate, ICoordinate
    {
        ulong Stamp { get; set; }

        TimeSource Source { get; set; }
    }
}
