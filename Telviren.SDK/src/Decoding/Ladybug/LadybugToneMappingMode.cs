namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Tone mapping of high bit depth images.
    /// </summary>
    public enum LadybugToneMappingMode
    {
        LADYBUG_TONE_MAPPING_NONE = 0,
        LADYBUG_TONE_MAPPING_LOCAL = 1,
    }
}
