namespace Telviren.SDK.Decoding.Interfaces.Media
{
    /// <summary>
    /// Codec of an audio stream. The values are FFmpeg's codec numbers (86018 is AAC), the same as
    /// the recorded MediaCodecProperties.MediaCodecId, so both convert by a cast.
    /// </summary>
    public enum AudioCodecType
    {
        /// <summary>
        /// No codec (FFmpeg's AV_CODEC_ID_NONE).
        /// </summary>
        None = 0,

        /// <summary>
        /// G.711 mu-law samples (AV_CODEC_ID_PCM_MULAW).
        /// </summary>
        G711 = 0x10006,

        /// <summary>
        /// MPEG audio layer 3 (AV_CODEC_ID_MP3).
        /// </summary>
        MP3 = 0x15001
    }
}
