// Stand-in for the FFmpeg video writer's codec choice.
namespace Telviren.SDK.Encoding
{
    /// <summary>
    /// Codecs that VideoWriter writes.
    /// </summary>
    public enum VideoCodec
    {
        /// <summary>
        /// MPEG-4 part 2 (ffmpeg's mpeg4 encoder).
        /// </summary>
        MPEG4,
    }
}
