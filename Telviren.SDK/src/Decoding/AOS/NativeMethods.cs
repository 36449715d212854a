using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.AOS
{
    /// <summary>
    /// The native calls of the AOS decoder: Photonfocus' double-rate library ("pfDoubleRate",
    /// mapped in Telviren.SDK.dll.config to the stand-in built from stubs/PhotonfocusDoubleRate).
    /// </summary>
    internal static unsafe class NativeMethods
    {
        private const string DoubleRate = "pfDoubleRate";

        [DllImport(DoubleRate)]
        internal static extern int pfDoubleRate_GetVersion();

        [DllImport(DoubleRate)]
        internal static extern void pfDoubleRate_SetNrOfThreads(int threads);

        /// <summary>
        /// Width of the image that a modulated image of this width demodulates into; 0 when the
        /// library knows none.
        /// </summary>
        [DllImport(DoubleRate)]
        internal static extern int pfDoubleRate_GetDeModulatedWidth(int modulatedWidth);

        /// <summary>
        /// Demodulates height rows of modulatedWidth bytes from src into rows of the demodulated
        /// width in dst; 0 on success.
        /// </summary>
        [DllImport(DoubleRate)]
        internal static extern int pfDoubleRate_DeModulateImage(byte* dst, byte* src, int modulatedWidth, int height, int isColor);
    }
}
