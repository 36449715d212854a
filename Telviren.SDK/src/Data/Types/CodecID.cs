namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// Codec of a legacy stream, with FFmpeg's codec numbers; the Codec class hands it on as an
    /// int.
    /// </summary>
    public enum CodecID
    {
        CODEC_ID_NONE = 0,
    }
}
