namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Sensor resolution of the camera that took an image; each value stands for one camera model
    /// (StreamTools reads it back as its LadybugCameraVersion). Recordings keep the number, as in
    /// Telviren.SDK.Data.Types.LadybugResolution.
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
