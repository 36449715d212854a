using Telviren.SDK.Decoding.Interfaces;
using System;
using System.Collections.Generic;

namespace Telviren.SDK.Data.FileFormat
{
    /// <summary>
    /// An encoded image that also carries its presentation position in a stream and whether it is a
    /// key frame.
    /// </summary>
    internal class EncodedStreamImage : EncodedImage, IEncodedStreamImage 
    {
        /// <summary>
        /// Presentation time stamp; Identifies the image position in a stream
        /// </summary>
        public uint Pts { get; set; }

        /// <summary>
        /// Determines whether the image is a key frame
        /// </summary>
        public bool IsKeyFrame{ get; set; }

        public EncodedStreamImage(byte[] data, DateTime grabberStamp, IImageCodec codec, uint pts, bool isKeyFrame, IEnumerable<int> streamIndices)
            : base(data, grabberStamp, codec, streamIndices)
        {
            this.Pts = pts;
            this.IsKeyFrame = isKeyFrame;
        }

        /// <summary>
        /// Without stream indices the image starts with an empty list.
        /// </summary>
        public EncodedStreamImage(byte[] data, DateTime grabberStamp, IImageCodec codec, uint pts, bool isKeyFrame)
            : base(data, grabberStamp, codec)
        {
            this.Pts = pts;
            this.IsKeyFrame = isKeyFrame;
        }
    }
}
