using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// One decoded image of a frame, from one stream of a device; disposing it releases the bitmap.
    /// </summary>
    public interface IFrameImage : IDisposable
    {
        Bitmap Bitmap { get; }

        /// <summary>
        /// Pointer to the raw pixel data, or zero when only the bitmap is held.
        /// </summary>
        IntPtr DataPtr { get; }

        /// <summary>
        /// True when DataPtr points to pixel data.
        /// </summary>
        bool PtrInitialized { get; }

        /// <summary>
        /// The device that recorded the image.
        /// </summary>
        string Device { get; }

        /// <summary>
        /// The camera stream of the device the image belongs to.
        /// </summary>
        int StreamIndex { get; }

        int Width { get; }

        int Height { get; }

        PixelFormat PixelFormat { get; }
    }
}
