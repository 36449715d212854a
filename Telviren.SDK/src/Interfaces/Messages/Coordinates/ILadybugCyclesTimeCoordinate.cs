/*
 * Time coordinate holding only one unsigned 64-bit stamp.
 */
namespace Telviren.SDK.Interfaces.Messages.Coordinates
{
    public interface ILadybugCyclesTimeCoordinate : ITimeCoordinate, ICoordinate
    {
        ulong Stamp { get; set; }
    }
}
