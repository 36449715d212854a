namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Smear correction of the post-processing step.
    /// </summary>
    public enum LadybugSmearCorrectionType
    {
        SMEAR_NONE = 0,
        SMEAR_REMOVE_FILL = 1,
    }
}
