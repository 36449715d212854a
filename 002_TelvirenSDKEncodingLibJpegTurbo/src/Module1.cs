using System;
using System.Runtime.InteropServices;

namespace Telviren.SDK.Encoding.LibJpegTurbo
{
    /// <summary>
    /// The native calls of the encoder: the TurboJPEG library ("turbojpeg", mapped to Debian's
    /// libturbojpeg.so.0 in Telviren.SDK.Encoding.LibJpegTurbo.dll.config) and the C++ operator new.
    /// </summary>
    internal static unsafe class Module1
    {
        private const string TurboJpeg = "turbojpeg";

        /// <summary>
        /// Pixel order of System.Drawing's 24-bit bitmaps (TJPF_BGR).
        /// </summary>
        internal const int TJPF_BGR = 1;

        /// <summary>
        /// 4:2:0 chroma subsampling (TJSAMP_420).
        /// </summary>
        internal const int TJSAMP_420 = 2;

        [DllImport(TurboJpeg)]
        internal static extern void* tjInitCompress();

        [DllImport(TurboJpeg)]
        internal static extern int tjDestroy(void* handle);

        [DllImport(TurboJpeg)]
        internal static extern byte* tjAlloc(int bytes);

        /// <summary>
        /// Compresses into *jpegBuf, which the library grows (with tjAlloc) when *jpegSize bytes
        /// are too few; jpegSize is a C unsigned long.
        /// </summary>
        [DllImport(TurboJpeg)]
        internal static extern int tjCompress2(void* handle, byte* srcBuf, int width, int pitch, int height, int pixelFormat,
            ref byte* jpegBuf, ref UIntPtr jpegSize, int jpegSubsamp, int jpegQual, int flags);

        [DllImport(TurboJpeg)]
        internal static extern IntPtr tjGetErrorStr();

        /// <summary>
        /// Allocates size bytes, as the C++ operator new that the mixed-mode assembly called.
        /// </summary>
        internal static void* @new(ulong size)
        {
            return (void*)Marshal.AllocHGlobal(new IntPtr((long)size));
        }
    }
}
