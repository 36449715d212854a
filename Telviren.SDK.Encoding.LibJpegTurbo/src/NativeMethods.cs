using System;
using System.Runtime.InteropServices;

namespace Telviren.SDK.Encoding.LibJpegTurbo
{
    /// <summary>
    /// The native calls of the encoder: the TurboJPEG library ("turbojpeg", mapped to Debian's
    /// libturbojpeg.so.0 in Telviren.SDK.Encoding.LibJpegTurbo.dll.config) and the C++ operators new
    /// and delete.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        private const string TurboJpeg = "turbojpeg";

        [DllImport(TurboJpeg)]
        internal static extern void* tjInitCompress();

        [DllImport(TurboJpeg)]
        internal static extern int tjDestroy(void* handle);

        [DllImport(TurboJpeg)]
        internal static extern byte* tjAlloc(int bytes);

        [DllImport(TurboJpeg)]
        internal static extern void tjFree(byte* buffer);

        /// <summary>
        /// Allocates size bytes, as the C++ operator new that the mixed-mode assembly called.
        /// </summary>
        internal static void* @new(ulong size)
        {
            return (void*)Marshal.AllocHGlobal(new IntPtr((long)size));
        }

        /// <summary>
        /// Frees what @new allocated, as the C++ operator delete.
        /// </summary>
        internal static void delete(void* pointer, ulong size)
        {
            Marshal.FreeHGlobal((IntPtr)pointer);
        }
    }
}
