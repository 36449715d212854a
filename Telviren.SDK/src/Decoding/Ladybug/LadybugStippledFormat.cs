namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Bayer tile order of a stippled (raw colour) image; the values are those of the recordings'
    /// LadybugCodecProperties.StippledFormat.
    /// </summary>
    public enum LadybugStippledFormat
    {
        LADYBUG_BGGR = 0,
        LADYBUG_GBRG = 1,
        LADYBUG_GRBG = 2,
        LADYBUG_RGGB = 3,
        LADYBUG_DEFAULT = 4,

        /// <summary>
        /// Keeps the enum four bytes wide, as the native field is.
        /// </summary>
        LADYBUG_STIPPLED_FORCE_QUADLET = 0x7FFFFFFF
    }
}
