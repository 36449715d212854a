namespace Telviren.SDK.Decoding.Interfaces.Media
{
    /// <summary>
    /// Pixel format of video and decoded images. The values are FFmpeg's pixel format numbers, the
    /// same as the recorded VideoCodecProperties.PixelFormatType, so both convert by a cast; the
    /// names the callers use for one layout share its number.
    /// </summary>
    public enum PixelFormatType
    {
        /// <summary>
        /// No pixel format (FFmpeg's PIX_FMT_NONE).
        /// </summary>
        None = -1,
        Null = None,
        unknown = None,

        /// <summary>
        /// Packed Y, Cb, Y, Cr 4:2:2 (PIX_FMT_YUYV422).
        /// </summary>
        YUV422 = 1,

        /// <summary>
        /// Packed R, G, B, 8 bits each (PIX_FMT_RGB24).
        /// </summary>
        Rgb24 = 2,
        RgbA24 = Rgb24,

        /// <summary>
        /// Packed B, G, R, 8 bits each (PIX_FMT_BGR24), the byte order of GDI+'s Format24bppRgb.
        /// </summary>
        Bgr24 = 3,
        Format24bppRgb = Bgr24,

        /// <summary>
        /// Planar Y, Cb, Cr 4:2:2 (PIX_FMT_YUV422P).
        /// </summary>
        YUV422P = 4,

        /// <summary>
        /// One 8-bit channel (PIX_FMT_GRAY8).
        /// </summary>
        Alpha8 = 8,

        /// <summary>
        /// 8-bit palette indices (PIX_FMT_PAL8).
        /// </summary>
        RgbP8 = 11,

        /// <summary>
        /// Planar full-range Y, Cb, Cr 4:2:0, as in JPEG files (PIX_FMT_YUVJ420P).
        /// </summary>
        YCbCr420 = 12,

        /// <summary>
        /// Packed R, G, B, A, 8 bits each (PIX_FMT_RGBA).
        /// </summary>
        RGBA = 28,
        Rgba = RGBA,
        RgbA32 = RGBA,

        /// <summary>
        /// One 16-bit little-endian channel (PIX_FMT_GRAY16LE).
        /// </summary>
        Gray16 = 32
    }
}
