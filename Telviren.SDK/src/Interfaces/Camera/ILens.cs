/*
 * Describes one lens action with its amount, unit and whether the offset is relative or absolute.
 */
using Telviren.SDK.Interfaces.Enumerations;

namespace Telviren.SDK.Interfaces.Camera
{
    public interface ILens
    {
        LensActions LensAction { get; }
        double Quantity { get; }
        Units Units { get; }
        OffsetTypes Offset { get; }
    }
}
