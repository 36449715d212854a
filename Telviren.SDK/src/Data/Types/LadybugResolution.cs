namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// The Ladybug sensor resolution as recordings and codecs keep it: the values of the
    /// library's Telviren.SDK.Decoding.Ladybug.LadybugResolution.
    /// </summary>
    public enum LadybugResolution
    {
        LADYBUG_RESOLUTION_1024x768 = 4,
        LADYBUG_RESOLUTION_1616x1232 = 8,
        LADYBUG_RESOLUTION_2448x2048 = 9,
        LADYBUG_RESOLUTION_ANY = 11,
        LADYBUG_RESOLUTION_2464x2048 = 12,
        LADYBUG_RESOLUTION_4096x2992 = 13,
    }
}
