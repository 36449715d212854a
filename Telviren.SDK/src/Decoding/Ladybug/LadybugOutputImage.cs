namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Output images of a context, one bit each, so that ConfigureOutputImages takes several at
    /// once: the panorama is bit 12 (4096), the rectified cameras bits 6 to 11.
    /// </summary>
    public enum LadybugOutputImage : uint
    {
        LADYBUG_RECTIFIED_CAM0 = 1u << 6,
        LADYBUG_RECTIFIED_CAM1 = 1u << 7,
        LADYBUG_RECTIFIED_CAM2 = 1u << 8,
        LADYBUG_RECTIFIED_CAM3 = 1u << 9,
        LADYBUG_RECTIFIED_CAM4 = 1u << 10,
        LADYBUG_RECTIFIED_CAM5 = 1u << 11,
        LADYBUG_PANORAMIC = 1u << 12,
    }
}
