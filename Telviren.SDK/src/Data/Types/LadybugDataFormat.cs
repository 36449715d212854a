namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// The Ladybug data format as recordings and codecs keep it: number for number and name for
    /// name the library's Telviren.SDK.Decoding.Ladybug.LadybugDataFormat, so that the two convert
    /// by a cast.
    /// </summary>
    public enum LadybugDataFormat
    {
        LADYBUG_DATAFORMAT_RAW8 = 0,
        LADYBUG_DATAFORMAT_JPEG8 = 1,
        LADYBUG_DATAFORMAT_COLOR_SEP_RAW8 = 2,
        LADYBUG_DATAFORMAT_COLOR_SEP_JPEG8 = 3,
        LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW8 = 4,
        LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG8 = 5,
        LADYBUG_DATAFORMAT_RAW16 = 6,
        LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW16 = 7,
        LADYBUG_DATAFORMAT_COLOR_SEP_JPEG12 = 8,
        LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG12 = 9,
        LADYBUG_DATAFORMAT_RAW12 = 10,
        LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW12 = 11,
    }
}
