using System;
using System.Drawing;
using System.Drawing.Imaging;
using Telviren.SDK.Decoding.Interfaces;

namespace Telviren.SDK.Decoding.AOS
{
    /// <summary>
    /// Provides access to the decoded image.
    /// </summary>
    internal partial class BitmapHandle : IBitmapHandle
    {
        #region Private Fields
        private Bitmap _bitmap = null;
        /// <summary>
        /// Zero marks a handle that has no unmanaged data pointer; PtrInitialized depends on this.
        /// </summary>
        private IntPtr _dataPtr = IntPtr.Zero;
        private int _width = 0;
        private int _height = 0;
        private PixelFormat _pfmt = PixelFormat.Undefined;
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="BitmapHandle"/> class.
        /// </summary>
        /// <param name="bitmap">The bitmap.</param>
        /// <param name="dataptr">The data PTR.</param>
        public BitmapHandle(Bitmap bitmap, IntPtr dataptr)
        {
            // The handle takes ownership of the bitmap; disposing the handle also disposes it.
            _bitmap = bitmap;
            // The pointer is stored as given and never freed by this class, so the caller must
            // keep that memory alive while the handle is used.
            _dataPtr = dataptr;
            if (bitmap != null)
            {
                _width = bitmap.Width;
                _height = bitmap.Height;
                _pfmt = bitmap.PixelFormat;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BitmapHandle"/> class.
        /// </summary>
        /// <param name="bitmap">The bitmap.</param>
        public BitmapHandle(Bitmap bitmap)
        {
            _bitmap = bitmap;
            // Without a data pointer, DataPtr must not be used; only the Bitmap is usable.
            _dataPtr = IntPtr.Zero;
            if (bitmap != null)
            {
                _width = bitmap.Width;
                _height = bitmap.Height;
                _pfmt = bitmap.PixelFormat;
            }
        }
        #endregion
    }
}
