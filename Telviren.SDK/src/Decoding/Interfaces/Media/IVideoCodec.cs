namespace Telviren.SDK.Decoding.Interfaces.Media
{
    /// <summary>
    /// Describes a video stream: codec, pixel format and sizes.
    /// </summary>
    public interface IVideoCodec
    {
        VideoCodecType Codec { get; }

        PixelFormatType PixelFormat { get; }

        uint Width { get; }

        uint Height { get; }

        /// <summary>
        /// Width of the coded picture, which can exceed Width.
        /// </summary>
        uint CodedWidth { get; }

        /// <summary>
        /// Height of the coded picture, which can exceed Height.
        /// </summary>
        uint CodedHeight { get; }

        bool Equals(IVideoCodec other);
    }
}
