using OpenTK;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Orientation as a quaternion, W being the scalar part.
    /// </summary>
    public interface IPose
    {
        double W { get; }

        double X { get; }

        double Y { get; }

        double Z { get; }

        Quaterniond Quaternion { get; }
    }
}
