using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using Telviren.SDK.Decoding.Interfaces;

namespace Telviren.SDK.Decoding.AOS
{
    internal partial class BitmapHandle
    {
        /// <summary>
        /// Disposes the bitmap and clears the reference to it.
        /// </summary>
        private void ReleaseBitmap()
        {
            // The field is copied into a local so the null check and the Dispose call act on the
            // same reference.
            Bitmap bitmap = _bitmap;
            if (bitmap != null)
            {
                bitmap.Dispose();
            }

            // Clearing the field makes a second Dispose a no-op instead of disposing the bitmap
            // twice.
            _bitmap = null;
        }

        /// <summary>
        /// Releases resources held by this instance.
        /// </summary>
        /// <param name="disposing"><c>true</c> when called from <see cref="Dispose()"/>.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The bitmap is managed, so it is released only on an explicit Dispose and never from
            // a finalizer.
            if (disposing)
            {
                ReleaseBitmap();
            }
        }

        /// <summary>
        /// Releases resources held by this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
