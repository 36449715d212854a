using System;

namespace Telviren.SDK.Decoding.Interfaces
{
    /// <summary>
    /// An image as it was recorded, before decoding.
    /// </summary>
    public interface IEncodedImage : IEncodedMedia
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
    }
}
