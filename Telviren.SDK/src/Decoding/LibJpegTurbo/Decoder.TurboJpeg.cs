using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.LibJpegTurbo
{
    /// <summary>
    /// The native half of the decoder: the TurboJPEG library ("turbojpeg", mapped to Debian's
    /// libturbojpeg.so.0 in Telviren.SDK.dll.config).
    /// </summary>
    public partial class Decoder
    {
        /// <summary>
        /// Pixel order of System.Drawing's 24-bit bitmaps (TJPF_BGR).
        /// </summary>
        private const int TJPF_BGR = 1;

        [DllImport("turbojpeg")]
        private static extern unsafe void* tjInitDecompress();

        [DllImport("turbojpeg")]
        private static extern unsafe int tjDestroy(void* handle);

        /// <summary>
        /// jpegSize is a C unsigned long.
        /// </summary>
        [DllImport("turbojpeg")]
        private static extern unsafe int tjDecompressHeader3(void* handle, byte* jpegBuf, UIntPtr jpegSize,
            out int width, out int height, out int jpegSubsamp, out int jpegColorspace);

        [DllImport("turbojpeg")]
        private static extern unsafe int tjDecompress2(void* handle, byte* jpegBuf, UIntPtr jpegSize,
            byte* dstBuf, int width, int pitch, int height, int pixelFormat, int flags);

        /// <summary>
        /// Decodes a JPEG into a 24-bit bitmap of its full size; null when the data is no JPEG
        /// that the library can read.
        /// </summary>
        private unsafe Bitmap DecodeArray(byte[] data)
        {
            if (data == null || data.Length == 0)
                return null;

            fixed (byte* jpeg = data)
            {
                int width, height, subsampling, colorspace;
                if (tjDecompressHeader3(_handle, jpeg, new UIntPtr((uint)data.Length), out width, out height, out subsampling, out colorspace) != 0)
                    return null;

                var bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
                BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
                int result = tjDecompress2(_handle, jpeg, new UIntPtr((uint)data.Length), (byte*)bits.Scan0, width, bits.Stride, height, TJPF_BGR, 0);
                bitmap.UnlockBits(bits);

                if (result != 0)
                {
                    bitmap.Dispose();
                    return null;
                }
                return bitmap;
            }
        }
    }
}
