using System;

namespace Telviren.SDK.Decoding.Interfaces.Media
{
    /// <summary>
    /// A decoded image whose pixels are held as T (an array or a pointer).
    /// </summary>
    public interface IDecodedImage<T> : IDisposable
    {
        uint Width { get; }

        uint Height { get; }

        /// <summary>
        /// Bytes per row.
        /// </summary>
        uint Stride { get; }

        PixelFormatType PixelFormat { get; }

        IRawData<T> Data { get; }
    }
}
