namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Pixel layout of converted and rendered images; LADYBUG_UNSPECIFIED_PIXEL_FORMAT lets the
    /// library choose from the data format.
    /// </summary>
    public enum LadybugPixelFormat
    {
        LADYBUG_UNSPECIFIED_PIXEL_FORMAT = 0,
        LADYBUG_BGR = 1,
        LADYBUG_BGRU = 2,
        LADYBUG_BGRU16 = 3,
    }
}
