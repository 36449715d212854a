/*
 * Describes a video stream's codec type, pixel format and two pairs of dimensions. Value equality
 * is defined over all six fields, so codecs built separately for different frames compare by
 * content. Empty is the single instance shared by empty Video items.
 */
namespace Telviren.SDK.Messages.Media
{
    using System;

    using Telviren.SDK.Decoding.Interfaces.Media;

    public class VideoCodec : IVideoCodec, IEquatable<IVideoCodec>
    {
        public static readonly VideoCodec Empty = new VideoCodec(VideoCodecType.None, PixelFormatType.None, 0, 0, 0, 0);

        public VideoCodec(VideoCodecType codec, PixelFormatType pixelformat, uint width, uint height, uint codedWidth, uint codedHeight)
        {
            Codec = codec;
            PixelFormat = pixelformat;
            Width = width;
            Height = height;
            CodedWidth = codedWidth;
            CodedHeight = codedHeight;
        }

        public VideoCodecType Codec { get; private set; }

        public PixelFormatType PixelFormat { get; private set; }

        public uint Width { get; protected set; }

        public uint Height { get; protected set; }

        public uint CodedWidth { get; protected set; }

        public uint CodedHeight { get; protected set; }

        public bool Equals(IVideoCodec other)
        {
            return Codec == other.Codec && PixelFormat == other.PixelFormat && Width == other.Width
                   && Height == other.Height && CodedWidth == other.CodedWidth && CodedHeight == other.CodedHeight;
        }

        public override bool Equals(object obj)
        {
            // Only VideoCodec instances, including LadybugVideoCodec, pass this check. The cast
            // then binds to Equals(IVideoCodec), which compares only the six base fields, so
            // Ladybug-specific fields are ignored.
            if (obj is VideoCodec)
            {
                return Equals((VideoCodec)obj);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Each pair is packed into the high and low 16 bits, and the three words are XORed.
            // For example, width 1920 and height 1080 give 0x07800438. Larger values overlap bits,
            // which only adds collisions, since Equals decides equality.
            return ((int)Codec << 16 | (int)PixelFormat) ^ ((int)Width << 16 | (int)Height) ^ ((int)CodedWidth << 16 | (int)CodedHeight);
        }
    }
}
