using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// A point of a camera's 3D map, on the unit sphere around the camera head.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LadybugPoint3d
    {
        public float fX;
        public float fY;
        public float fZ;
    }
}
