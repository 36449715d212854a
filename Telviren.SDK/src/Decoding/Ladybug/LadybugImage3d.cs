using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// A grid of uiRows x uiCols 3D points of one camera, row by row; the context owns ppoints.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct LadybugImage3d
    {
        public uint uiRows;
        public uint uiCols;
        public LadybugPoint3d* ppoints;
    }
}
