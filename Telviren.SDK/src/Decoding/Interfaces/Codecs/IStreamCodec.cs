namespace Telviren.SDK.Decoding.Interfaces.Codecs
{
    /// <summary>
    /// Codec of a video stream, with FFmpeg's codec and pixel format numbers.
    /// </summary>
    public interface IStreamCodec : IImageCodec
    {
        int CodecID { get; }

        int Width { get; }

        int Height { get; }

        int PixelFormat { get; }

        /// <summary>
        /// Codec-specific bytes; may be null.
        /// </summary>
        byte[] Extradata { get; }

        int CodecTag { get; }

        int IdctAlgo { get; }

        int StreamCodecTag { get; }

        int CodedWidth { get; }

        int CodedHeight { get; }
    }
}
