/*
 * Describes one orientation action with its amount, unit and relative or absolute offset,
 * mirroring ILens.
 */
using Telviren.SDK.Interfaces.Enumerations;

namespace Telviren.SDK.Interfaces.Camera
{
    public interface IOrientation
    {
        OrientationActions Orientation { get; }
        double Quantity { get; }
        Units Units { get; }
        OffsetTypes Offset { get; }
    }
}
