using Telviren.SDK.Decoding.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telviren.SDK.Data.FileFormat
{
    using Decoding.Interfaces;
    /// <summary>
    /// Encoded image bytes with their codec, grab time and owning stream indices.
    /// </summary>
    internal class EncodedImage : IEncodedImage
    {
        /// <summary>
        /// Gets encoded image data
        /// </summary>
        public byte[] ImageData { get; private set; }

        /// <summary>
        /// Gets the codec this image data are encodec with
        /// </summary>
        public IImageCodec Codec { get; private set; }

        /// <summary>
        /// Gets the grabber time stamp associated with the image data
        /// </summary>
        public DateTime GrabberStamp { get; private set; }

        public List<int> StreamIndices { get; private set; }

        internal EncodedImage(byte[] data, DateTime grabberStamp, IImageCodec codec, IEnumerable<int> streamIndices)
        {
            ImageData = data;
            Codec = codec;
            GrabberStamp = grabberStamp;
            // Takes a copy, so later changes to the caller's sequence are not seen.
            StreamIndices = streamIndices.ToList<int>();
        }

        internal EncodedImage(byte[] data, DateTime grabberStamp, IImageCodec codec, List<int> streamIndices)
        {
            ImageData = data;
            Codec = codec;
            GrabberStamp = grabberStamp;
            // Keeps the caller's list itself, so changes made through either reference are shared.
            StreamIndices = streamIndices;
        }

        internal EncodedImage(byte[] data, DateTime grabberStamp, IImageCodec codec)
            : this(data, grabberStamp, codec, new List<int>())
        {
        }
    }
}
