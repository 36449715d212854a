namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Camera model, told apart by the pixel count of one sensor image (columns times rows, see
    /// LadybugDecoderUtils.version): 2464 x 2048 for the Ladybug5+, 4096 x 2992 for the Ladybug6,
    /// twice the size of their colour-separated JPEG tiles.
    /// </summary>
    public enum LadybugVersion
    {
        Ladybug_unknown = 0,
        Ladybug5p = 2464 * 2048,
        Ladybug6 = 4096 * 2992,
    }
}
