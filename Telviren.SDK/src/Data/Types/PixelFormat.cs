namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// Pixel format of a legacy stream, with FFmpeg's pixel format numbers (those of the recorded
    /// VideoCodecProperties.PixelFormatType). The decoder factory sends formats whose name holds
    /// "BAYER" to the Bayer decoder.
    /// </summary>
    public enum PixelFormat
    {
        PIX_FMT_BAYER_BGGR8 = 321,
        PIX_FMT_BAYER_RGGB8 = 322,
        PIX_FMT_BAYER_GBRG8 = 323,
        PIX_FMT_BAYER_GRBG8 = 324,
        PIX_FMT_BAYER_BGGR16LE = 325,
        PIX_FMT_BAYER_BGGR16BE = 326,
        PIX_FMT_BAYER_RGGB16LE = 327,
        PIX_FMT_BAYER_RGGB16BE = 328,
        PIX_FMT_BAYER_GBRG16LE = 329,
        PIX_FMT_BAYER_GBRG16BE = 330,
        PIX_FMT_BAYER_GRBG16LE = 331,
        PIX_FMT_BAYER_GRBG16BE = 332,
    }
}
