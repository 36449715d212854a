using System;
using System.Collections.Generic;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Internal
{
    /// <summary>
    /// Turns the encoded images of one device into frame images.
    /// </summary>
    public interface IFrameImageFactory : IDisposable
    {
        IEnumerable<IFrameImage> GetFrameImages(IEncodedImage encodedImage);

        IEnumerable<IFrameImage> GetFrameImages(IEncodedImage encodedImage, IImageOptions options);
    }
}
