using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// An image rendered by the library; pData stays owned by the context and is overwritten by
    /// the next render.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct LadybugProcessedImage
    {
        public uint uiCols;
        public uint uiRows;
        public byte* pData;
        public LadybugPixelFormat pixelFormat;
    }
}
