using System;
using System.Linq;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Decoding.Interfaces.Codecs;

#pragma warning disable 1591
namespace Telviren.SDK.Decoding.AOS
{
    /// <summary>
    /// Provides the decoding of AOS encoded images. This decoder is not thread safe.
    /// </summary>
    public partial class AOSDecoder : IEncodedImageTransform, IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AOSDecoder"/> class.
        /// </summary>
        public AOSDecoder()
        {
            // The version is read once at construction and kept for the lifetime of this instance.
            _version = NativeMethods.pfDoubleRate_GetVersion();
            // The decoder starts uninitialized; a decode must not assume the frame dimensions
            // below are set yet.
            _isInitialized = false;
            _isColor = true;
            // The native thread count is fixed at four here, before any frame is decoded.
            NativeMethods.pfDoubleRate_SetNrOfThreads(4);
        }

        /// <summary>
        /// Releases resources held by this instance.
        /// </summary>
        /// <param name="disposing"><c>true</c> when called from <see cref="Dispose()"/>.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Releases resources held by this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Nothing is finalizable in this class, so the finalizer call is skipped; this stays
            // correct only while no finalizer is added.
            GC.SuppressFinalize(this);
        }
    }
}
