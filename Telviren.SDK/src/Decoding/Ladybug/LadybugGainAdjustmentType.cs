namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// How the gain of the post-processing step is chosen.
    /// </summary>
    public enum LadybugGainAdjustmentType
    {
        GAIN_MANUAL = 0,
        GAIN_AUTOMATIC = 1,
    }
}
