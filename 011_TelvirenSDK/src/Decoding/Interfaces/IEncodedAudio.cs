using System;
using System.Collections.Generic;
using Telviren.SDK.Decoding.Interfaces.Media;

namespace Telviren.SDK.Decoding.Interfaces
{
    /// <summary>
    /// Audio samples as they were recorded, before decoding.
    /// </summary>
    public interface IEncodedAudio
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

        /// <summary>
        /// Indices of the streams the samples belong to.
        /// </summary>
        List<int> StreamIndices { get; }
    }
}
