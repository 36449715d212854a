using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Decoding.Interfaces.Media;
using System;
using System.Collections.Generic;

namespace Telviren.SDK.Data.FileFormat
{
    internal class EncodedAudio : IEncodedAudio
    {
        /// <summary>
        /// Gets encoded audio data
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Gets the codec this audio data are encodec with
        /// </summary>
        public IAudioCodec Codec { get; set; }

        /// <summary>
        /// Gets the grabber time stamp associated with the audio data
        /// </summary>
        public DateTime GrabberStamp { get; set; }

        /// <summary>
        /// Indices of the streams this audio belongs to; it may be null if never set.
        /// </summary>
        public List<int> StreamIndices { get; set; }
    }
}
