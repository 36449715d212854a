/*
 * Wraps a frame image so that several holders can share it, and only the final Dispose frees the
 * underlying frame. The count is kept in a one-element array that every wrapper made by Share
 * holds, and it is decremented atomically. Share does not raise the count, so the constructor's
 * count must equal the number of wrappers that will be disposed. All image properties forward to
 * the wrapped frame.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using Telviren.SDK.Interfaces;

namespace Telviren.Recorder.Frontend.Core.Utilities
{
    internal class ReferenceCountedFrameImage : IFrameImage
    {
        /// <summary>
        /// The count is a one-element array so that a single int can be shared by reference among
        /// wrappers and passed to Interlocked.
        /// </summary>
        private readonly int[] _count;
        private bool _disposed;
        private IFrameImage _frameImage;

        public ReferenceCountedFrameImage(IFrameImage frameImage, int count)
            : this(frameImage, new[] { count })
        {
        }

        private ReferenceCountedFrameImage(IFrameImage frameImage, int[] count)
        {
            _frameImage = frameImage;
            _count = count;
        }

        /// <summary>
        /// A wrapper for one more holder of the same frame, sharing this wrapper's count.
        /// </summary>
        public ReferenceCountedFrameImage Share()
        {
            // The new wrapper shares the frame and the same count array.
            return new ReferenceCountedFrameImage(_frameImage, _count);
        }

        public Bitmap Bitmap
        {
            get { return _frameImage.Bitmap; }
        }

        public IntPtr DataPtr
        {
            get { return _frameImage.DataPtr; }
        }

        public string Device
        {
            get { return _frameImage.Device; }
        }

        public int Height
        {
            get { return _frameImage.Height; }
        }

        public PixelFormat PixelFormat
        {
            get { return _frameImage.PixelFormat; }
        }

        public bool PtrInitialized
        {
            get { return _frameImage.PtrInitialized; }
        }

        public int StreamIndex
        {
            get { return _frameImage.StreamIndex; }
        }

        public int Width
        {
            get { return _frameImage.Width; }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The per-wrapper flag stops repeated Dispose calls on one wrapper from decrementing
            // the shared count more than once.
            if (_disposed)
            {
                return;
            }

            // Example: with a count of 3, the third wrapper to dispose brings the count to 0 and
            // frees the frame. When disposing is false, nothing is decremented, but the wrapper is
            // still marked disposed.
            if (disposing && Interlocked.Decrement(ref _count[0]) == 0)
            {
                _frameImage.Dispose();
            }

            _disposed = true;
        }
    }
}
