using System;
using System.Collections.Generic;

namespace Telviren.SDK.Decoding.Interfaces
{
    /// <summary>
    /// Decodes encoded images into bitmaps; one encoded image can give several bitmaps.
    /// </summary>
    public interface IImageDecoder : IDisposable
    {
        IEnumerable<IBitmapHandle> Decode(IEncodedImage encodedImage);

        IEnumerable<IBitmapHandle> Decode(IEncodedImage encodedImage, IDecodingOptions options);
    }
}
