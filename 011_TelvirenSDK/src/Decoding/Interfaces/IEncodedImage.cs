using System;
using System.Collections.Generic;

namespace Telviren.SDK.Decoding.Interfaces
{
    /// <summary>
    /// An image as it was recorded, before decoding.
    /// </summary>
    public interface IEncodedImage
    {
        /// <summary>
        /// The encoded bytes.
        /// </summary>
        byte[] ImageData { get; }

        /// <summary>
        /// The codec the bytes are encoded with.
        /// </summary>
        IImageCodec Codec { get; }

        /// <summary>
        /// Time at which the grabber took the image.
        /// </summary>
        DateTime GrabberStamp { get; }

        /// <summary>
        /// Indices of the streams the image belongs to.
        /// </summary>
        List<int> StreamIndices { get; }
    }
}
