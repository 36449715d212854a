using System;
using System.Drawing;
using System.Drawing.Imaging;
using Telviren.SDK.Decoding.Interfaces;

namespace Telviren.SDK.Decoding.AOS
{
    internal partial class BitmapHandle
    {
        /// <summary>
        /// Gets the unmanaged buffer of the decoded image. PtrInitialized should be true before using this pointer.
        /// </summary>
        /// <value>
        /// The unmanaged data pointer to the image buffer. Use with caution else an Access Violation might occur.
        /// </value>
        public IntPtr DataPtr
        {
            // Reading this pointer after the handle is disposed, or while PtrInitialized is false,
            // can cause an access violation.
            get { return _dataPtr; }
        }

        /// <summary>
        /// Gets a value indicating whether the data pointer of this <see cref="BitmapHandle"/> is set.
        /// </summary>
        /// <value>
        /// <c>true</c> if the data pointer is set; otherwise, <c>false</c>.
        /// </value>
        public bool PtrInitialized
        {
            // A handle built from a bitmap alone always reports false here, because that
            // constructor sets the pointer to zero.
            get { return _dataPtr != IntPtr.Zero; }
        }

        /// <summary>
        /// Gets the decoded image.
        /// </summary>
        /// <value>
        /// The decoded image.
        /// </value>
        public Bitmap Bitmap
        {
            // This is null after Dispose, since releasing the handle clears the reference.
            get { return _bitmap; }
        }

        /// <summary>
        /// Gets the pixel format.
        /// </summary>
        /// <value>
        /// The pixel format.
        /// </value>
        public PixelFormat PixelFormat
        {
            // The constructors copy the bitmap's pixel format; without a bitmap it stays Undefined.
            get { return _pfmt; }
        }

        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        public int Height
        {
            // The constructors copy the bitmap's height; without a bitmap it stays zero.
            get { return _height; }
        }

        /// <summary>
        /// Gets the width.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        public int Width
        {
            get { return _width; }
        }
    }
}
