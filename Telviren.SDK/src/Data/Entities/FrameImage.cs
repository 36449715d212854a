/*
 * Pairs a decoded bitmap handle with the device name and stream index it came from. Every image
 * property is read through to the handle on each access, and disposing the frame image disposes
 * the handle, so these properties must not be used after Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Entities
{
    /// <summary>
    /// A decoded image of one stream of a device; it owns the bitmap handle and disposes it.
    /// </summary>
    public class FrameImage : IFrameImage
    {
        private readonly IBitmapHandle _handle;

        public FrameImage(IBitmapHandle handle, string device, int streamIndex)
        {
            _handle = handle;
            Device = device;
            StreamIndex = streamIndex;
        }

        public string Device { get; private set; }

        public int StreamIndex { get; private set; }

        /// <summary>
        /// Nothing is cached here, so each read reflects the handle's current state.
        /// </summary>
        public Bitmap Bitmap { get { return _handle.Bitmap; } }

        public IntPtr DataPtr { get { return _handle.DataPtr; } }

        public bool PtrInitialized { get { return _handle.PtrInitialized; } }

        public int Width { get { return _handle.Width; } }

        public int Height { get { return _handle.Height; } }

        public PixelFormat PixelFormat { get { return _handle.PixelFormat; } }

        public void Dispose()
        {
            _handle.Dispose();
        }
    }
}
