using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Telviren.SDK.Decoding.Interfaces
{
    /// <summary>
    /// A decoded image; disposing it releases the bitmap.
    /// </summary>
    public interface IBitmapHandle : IDisposable
    {
        /// <summary>
        /// Pointer to the raw pixel data, or zero when only the bitmap is held.
        /// </summary>
        IntPtr DataPtr { get; }

        /// <summary>
        /// True when DataPtr points to pixel data.
        /// </summary>
        bool PtrInitialized { get; }

        /// <summary>
        /// The decoded bitmap.
        /// </summary>
        Bitmap Bitmap { get; }

        PixelFormat PixelFormat { get; }

        int Width { get; }

        int Height { get; }
    }
}
