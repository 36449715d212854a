namespace Telviren.SDK.Decoding.Interfaces.Media
{
    /// <summary>
    /// Codec of a video stream. The values are FFmpeg's codec numbers (27 is H.264), the same as
    /// the recorded MediaCodecProperties.MediaCodecId, so both convert by a cast.
    /// </summary>
    public enum VideoCodecType
    {
        /// <summary>
        /// No codec (FFmpeg's AV_CODEC_ID_NONE).
        /// </summary>
        None = 0,
        Null = None,

        /// <summary>
        /// Each image is a whole JPEG file (AV_CODEC_ID_MJPEG).
        /// </summary>
        MJPEG = 7,
        MJPG = MJPEG,
        JPG = MJPEG,
        RawJpegCoded = MJPEG,

        /// <summary>
        /// Uncompressed pixels, laid out as the pixel format says (AV_CODEC_ID_RAWVIDEO).
        /// </summary>
        ImageBGR = 13,

        /// <summary>
        /// Raw Ladybug panoramic images; a number outside FFmpeg's codecs
        /// (MediaCodecId.CODEC_ID_LADYBUG_RAW).
        /// </summary>
        Ladybug = 0x20000
    }
}
