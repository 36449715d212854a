using System;
using Telviren.SDK.Decoding.Interfaces.Media;

namespace Telviren.SDK.Decoding.Interfaces
{
    /// <summary>
    /// Audio samples as they were recorded, before decoding.
    /// </summary>
    public interface IEncodedAudio : IEncodedMedia
    {
        /// <summary>
        /// The encoded bytes.
        /// </summary>
        byte[] Data { get; }

        /// <summary>
        /// The codec the bytes are encoded with.
        /// </summary>
        IAudioCodec Codec { get; }

        /// <summary>
        /// Time at which the grabber took the samples.
        /// </summary>
        DateTime GrabberStamp { get; }
    }
}
