namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Whether an adjustment (white balance, black or white levelling) is worked out by the
    /// library or taken from the manual value.
    /// </summary>
    public enum LadybugAdjustmentType
    {
        MANUAL = 0,
        AUTOMATIC = 1,
    }
}
