namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// Kind of media of a legacy stream, with FFmpeg's media type numbers.
    /// </summary>
    public enum CodecType
    {
        AVMEDIA_TYPE_UNKNOWN = -1,
        AVMEDIA_TYPE_VIDEO = 0,
    }
}
