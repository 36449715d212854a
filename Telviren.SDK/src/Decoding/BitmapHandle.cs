using System;
using System.Drawing;
using System.Drawing.Imaging;
using Telviren.SDK.Decoding.Interfaces;

namespace Telviren.SDK.Decoding
{
    /// <summary>
    /// A decoded image: a bitmap, or (with a data pointer) a placeholder bitmap beside the pixels
    /// in a decoder's own buffer. Width, Height and PixelFormat start as the bitmap's and can be
    /// set to describe the pixels behind DataPtr. The bitmap is disposed with the handle only
    /// when the handle owns it.
    /// </summary>
    internal class BitmapHandle : IBitmapHandle
    {
        private Bitmap _bitmap;

        private readonly bool _ownsBitmap;

        private readonly IntPtr _dataPtr;

        public BitmapHandle(Bitmap bitmap, bool ownsBitmap) : this(bitmap, ownsBitmap, IntPtr.Zero)
        {
        }

        public BitmapHandle(Bitmap bitmap, bool ownsBitmap, IntPtr dataPtr)
        {
            _bitmap = bitmap;
            _ownsBitmap = ownsBitmap;
            _dataPtr = dataPtr;
            if (bitmap != null)
            {
                Width = bitmap.Width;
                Height = bitmap.Height;
                PixelFormat = bitmap.PixelFormat;
            }
        }

        public IntPtr DataPtr
        {
            get { return _dataPtr; }
        }

        public bool PtrInitialized
        {
            get { return _dataPtr != IntPtr.Zero; }
        }

        public Bitmap Bitmap
        {
            get { return _bitmap; }
        }

        public int Width { get; set; }

        public int Height { get; set; }

        public PixelFormat PixelFormat { get; set; }

        public void Dispose()
        {
            if (_ownsBitmap && _bitmap != null)
                _bitmap.Dispose();
            _bitmap = null;
        }
    }
}
