namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Demosaicing method of a context. LADYBUG_DOWNSAMPLE4 and LADYBUG_MONO give images of half
    /// the width and height.
    /// </summary>
    public enum LadybugColorProcessingMethod
    {
        LADYBUG_DOWNSAMPLE4 = 0,
        LADYBUG_MONO = 1,
        LADYBUG_HQLINEAR = 2,
        LADYBUG_RIGOROUS = 3,
    }
}
