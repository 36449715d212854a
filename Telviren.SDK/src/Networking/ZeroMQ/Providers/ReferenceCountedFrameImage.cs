using System;
using System.Drawing.Imaging;
using System.Threading;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Networking.ZeroMQ.Providers
{
    /// <summary>
    /// Wraps a shared image so that the inner image is disposed only when the last holder disposes
    /// its wrapper.
    /// </summary>
    class ReferenceCountedFrameImage : IFrameImage
    {
        int _count;
        bool _disposed;
        IFrameImage _frameImage;

        public ReferenceCountedFrameImage(IFrameImage frameImage, int count)
        {
            _frameImage = frameImage;
            _count = count;
        }

        public System.Drawing.Bitmap Bitmap => _frameImage.Bitmap;

        public IntPtr DataPtr => _frameImage.DataPtr;

        public string Device => _frameImage.Device;

        public int Height => _frameImage.Height;

        public PixelFormat PixelFormat => _frameImage.PixelFormat;

        public bool PtrInitialized =>  _frameImage.PtrInitialized;

        public int StreamIndex => _frameImage.StreamIndex;

        public int Width =>  _frameImage.Width;

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// One wrapper instance is handed to every listener, so each listener's Dispose counts
        /// down; the inner image is disposed when the count reaches zero, and later calls do
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing && Interlocked.Decrement(ref _count) == 0)
            {
                _frameImage.Dispose();
                _disposed = true;
            }
        }
    }
}
