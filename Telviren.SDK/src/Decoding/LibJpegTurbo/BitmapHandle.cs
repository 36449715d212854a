using Telviren.SDK.Decoding.Interfaces;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace Telviren.SDK.Decoding.LibJpegTurbo
{
    /// <summary>
    /// Implements the IBitmapHandle interface. Wraps a Bitmap object as well as a pointer
    /// to the image data, or only the Bitmap object. If only the Bitmap object is passed, sets
    /// the field DataPtr to zero.
    /// </summary>
    internal class BitmapHandle : IBitmapHandle
    {
        /// <summary>
        /// The wrapped Bitmap object to hold a reference.
        /// </summary>
        private Bitmap _bitmap;

        /// <summary>
        /// The pointer to the raw image data.
        /// </summary>
        private IntPtr _dataPtr;

        /// <summary>
        /// The image width, cached to speedup.
        /// </summary>
        private int _width;

        /// <summary>
        /// The image height, cached to speedup.
        /// </summary>
        private int _height;

        /// <summary>
        /// The image pixel format, cached to speedup.
        /// </summary>
        private PixelFormat _pfmt;


        /// <summary>
        /// Default construtor, wraps the Bitmap object and pointer to image data.
        /// </summary>
        /// <param name="bitmap">The Bitmap object.</param>
        /// <param name="dataptr">The pointer to image data.</param>
        public BitmapHandle(Bitmap bitmap, IntPtr dataptr)
        {
            // The caller keeps ownership of dataptr. Dispose releases only the bitmap and leaves
            // the memory behind this pointer alone.
            _bitmap = bitmap;
            _dataPtr = dataptr;
            CacheImageInfo();
        }

        public BitmapHandle(Bitmap bitmap)
        {
            _bitmap = bitmap;
            // A zero pointer makes PtrInitialized false, which is how a bitmap-only handle is told
            // apart from one that carries raw data.
            _dataPtr = IntPtr.Zero;
            CacheImageInfo();
        }


        /// <summary>
        /// Caches the size and pixel format of the wrapped Bitmap object.
        /// </summary>
        private void CacheImageInfo()
        {
            // With a null bitmap the width and height stay 0 and the pixel format keeps its
            // default value, so the properties still answer.
            if (_bitmap == null)
                return;
            // These are read once because each Bitmap getter calls into GDI+. The cached values
            // also stay readable after Dispose has released the bitmap.
            _width = _bitmap.Width;
            _height = _bitmap.Height;
            _pfmt = _bitmap.PixelFormat;
        }


        /// <summary>
        /// Disposes the underlying Bitmap object and sets it to null.
        /// </summary>
        private void DisposeBitmap()
        {
            if (_bitmap != null)
                _bitmap.Dispose();
            // Setting the field to null makes a second Dispose do nothing. After disposal the
            // Bitmap property returns null.
            _bitmap = null;
        }


        /// <summary>
        /// Gets the pointer to the image data.
        /// </summary>
        public IntPtr DataPtr
        {
            get { return _dataPtr; }
        }


        /// <summary>
        /// Checks whether the data ptr has been initialized.
        /// </summary>
        /// <returns>A boolean value.</returns>
        public bool PtrInitialized
        {
            get { return _dataPtr != IntPtr.Zero; }
        }


        /// <summary>
        /// Gets the .NET Bitmap object.
        /// </summary>
        public Bitmap Bitmap
        {
            get { return _bitmap; }
        }


        /// <summary>
        /// Gets the bitmap pixel format.
        /// </summary>
        public System.Drawing.Imaging.PixelFormat PixelFormat
        {
            get { return _pfmt; }
        }


        /// <summary>
        /// Gets the height of the image.
        /// </summary>
        public int Height
        {
            get { return _height; }
        }


        /// <summary>
        /// Gets the width of the image.
        /// </summary>
        public int Width
        {
            get { return _width; }
        }


        #region Dispose

        /// <summary>
        /// The actual Dispose method of the implementation of IDisposable interface.
        /// </summary>
        /// <param name="disposing">Whether the method was called from Dispose.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the Dispose() path releases the bitmap. When disposing is false, nothing is
            // released.
            if (disposing)
                DisposeBitmap();
        }


        #region IDisposable Members

        /// <summary>
        /// Dispose the instance by this pattern.
        /// This function can be invoked from external directly.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Members
        #endregion Dispose
    }
}
