using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Interfaces.Decoding;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Telviren.SDK.Decoding.LibJpegTurbo
{
    /// <summary>
    /// The jpeg image decoder implements the IImageDecoder interface by using the TurboJpeg library.
    /// </summary>
    public partial class Decoder : IImageDecoder
    {
        /// <summary>
        /// A flag that specifies whether to rectify the image.
        /// </summary>
        private bool _rectify;


        /// <summary>
        /// The corresponding rectifier.
        /// </summary>
        private IImageRectifier _rectifier;


        /// <summary>
        /// The TurboJpeg unmanage handle of the decoder.
        /// </summary>
        private unsafe void* _handle;


        /// <summary>
        /// Default construtor. Initializes the TurboJpeg decompressor itself.
        /// </summary>
        public unsafe Decoder()
        {
            _rectify = false;
            _rectifier = null;

            // One decompressor handle is created here and reused by every Decode call until
            // Dispose destroys it.
            _handle = tjInitDecompress();
        }


        /// <summary>
        /// Disposes the turbojpeg decompressor handle.
        /// </summary>
        private unsafe void DisposeDecoder()
        {
            // This is reached only through Dispose(true).
            if (_handle == null)
                return;
            tjDestroy(_handle);
            _handle = null;
        }


        /// <summary>
        /// Decodes the encoded image; the decoding options are ignored.
        /// </summary>
        public virtual IEnumerable<IBitmapHandle> Decode(IEncodedImage image, IDecodingOptions options) { return Decode(image); }


        /// <summary>
        /// Decodes the encoded image into a single bitmap and rectifies it if enabled.
        /// </summary>
        public virtual IEnumerable<IBitmapHandle> Decode(IEncodedImage image)
        {
            List<IBitmapHandle> ibhl;
            System.Drawing.Bitmap bitmap = null;

            ibhl = new List<IBitmapHandle>();

            bitmap = DecodeArray(image.ImageData);

            // A failed decode yields an empty list rather than an exception.
            if(bitmap == null)
                return ibhl;

            // Rectification needs both the flag and a rectifier. The bitmap is passed by ref, so
            // the rectifier may replace it with a new instance.
            if (_rectify && _rectifier != null)
                _rectifier.RectifyInplace(ref bitmap);

            // The handle is built after rectification so that its cached size and pixel format
            // describe the final bitmap. It carries no data pointer.
            ibhl.Add(new BitmapHandle(bitmap));
            return ibhl;
        }


        #region Dispose


        /// <summary>
        /// The actual Dispose method of the implementation of IDisposable interface.
        /// </summary>
        /// <param name="disposing">Whether the method was called from Dispose.</param>
        protected virtual unsafe void Dispose(bool disposing)
        {
            if (disposing)
                DisposeDecoder();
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
