using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// One reading of a three-axis sensor of the camera head.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LadybugTriplet
    {
        public float x;
        public float y;
        public float z;
    }
}
