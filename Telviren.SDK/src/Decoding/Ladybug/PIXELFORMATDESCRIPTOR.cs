/*
 * Declares the managed mirror of the Win32 pixel format descriptor, with constants for its dwFlags
 * and iPixelType fields. Sequential layout marshals the fields in declaration order, so their
 * order and widths must match the native structure exactly.
 */
using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Win32 (wingdi.h) description of a pixel format for ChoosePixelFormat and SetPixelFormat.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PIXELFORMATDESCRIPTOR
    {
        /// <summary>
        /// Win32 expects nSize to hold the structure's byte size, such as Marshal.SizeOf of this
        /// struct, and nVersion to be 1.
        /// </summary>
        public ushort nSize;
        public ushort nVersion;
        public uint dwFlags;
        public byte iPixelType;
        public byte cColorBits;
        public byte cRedBits;
        public byte cRedShift;
        public byte cGreenBits;
        public byte cGreenShift;
        public byte cBlueBits;
        public byte cBlueShift;
        public byte cAlphaBits;
        public byte cAlphaShift;
        public byte cAccumBits;
        public byte cAccumRedBits;
        public byte cAccumGreenBits;
        public byte cAccumBlueBits;
        public byte cAccumAlphaBits;
        public byte cDepthBits;
        public byte cStencilBits;
        public byte cAuxBuffers;
        public byte iLayerType;
        public byte bReserved;
        public uint dwLayerMask;
        public uint dwVisibleMask;
        public uint dwDamageMask;
    }

    /// <summary>
    /// PFD_* flags of PIXELFORMATDESCRIPTOR.dwFlags.
    /// </summary>
    public enum PixelFormatFlags : uint
    {
        /// <summary>
        /// Each flag is a single bit, and flags combine with OR; for example, a double-buffered
        /// OpenGL window is 0x1 | 0x4 | 0x20 = 0x25.
        /// </summary>
        PFD_DOUBLEBUFFER = 0x00000001,
        PFD_DRAW_TO_WINDOW = 0x00000004,
        PFD_SUPPORT_OPENGL = 0x00000020
    }

    /// <summary>
    /// PFD_TYPE_* values of PIXELFORMATDESCRIPTOR.iPixelType.
    /// </summary>
    public enum PixelType : byte
    {
        PFD_TYPE_RGBA = 0,
        PFD_TYPE_COLORINDEX = 1
    }
}
