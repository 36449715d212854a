/*
 * Time coordinate given as an unsigned stamp together with a cycle length.
 */
namespace Telviren.SDK.Interfaces.Messages.Coordinates
{
    public interface ICycleTimeCoordinate : ITimeCoordinate, ICoordinate
    {
        ulong Stamp { get; set; }

        ulong CycleLength { get; set; }
    }
}
