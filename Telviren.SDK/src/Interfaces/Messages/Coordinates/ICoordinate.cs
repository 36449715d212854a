/*
 * Distinct from the geometry ICoordinate; only carries a settable system-coordinate flag.
 */
namespace Telviren.SDK.Interfaces.Messages.Coordinates
{
    public interface ICoordinate
    {
        bool SystemCoordinate { get; set; }
    }
}
