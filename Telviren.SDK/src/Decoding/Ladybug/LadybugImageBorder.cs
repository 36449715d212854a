using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Rows and columns at the edges of a sensor image that hold no picture.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LadybugImageBorder
    {
        public uint uiTopRows;
        public uint uiBottomRows;
        public uint uiLeftCols;
        public uint uiRightCols;
    }
}
