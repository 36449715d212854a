namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// How the six sensor images of one Ladybug frame are stored. Recordings keep the number, so
    /// Telviren.SDK.Data.Types.LadybugDataFormat holds the same values under the same names.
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

        /// <summary>
        /// The short names that StreamTools uses for the formats of the Ladybug5+ and
        /// Ladybug6: uncompressed, 8-bit JPEG and 12-bit JPEG (full or half height).
        /// </summary>
        RAW = LADYBUG_DATAFORMAT_RAW8,
        JPEG8 = LADYBUG_DATAFORMAT_COLOR_SEP_JPEG8,
        JPEG12 = LADYBUG_DATAFORMAT_COLOR_SEP_JPEG12,
        JPEG12_PLANAR = LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG12,
    }
}
