namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Sets of output images for Ladybug.ConfigureOutputImages.
    /// </summary>
    public static class LadybugConfigureOutputImagesValue
    {
        public enum LadybugConfigureOutputImagesValues : uint
        {
            /// <summary>
            /// The six rectified camera images.
            /// </summary>
            LADYBUG_RECTIFIED_ALL = LadybugOutputImage.LADYBUG_RECTIFIED_CAM0 | LadybugOutputImage.LADYBUG_RECTIFIED_CAM1 |
                                    LadybugOutputImage.LADYBUG_RECTIFIED_CAM2 | LadybugOutputImage.LADYBUG_RECTIFIED_CAM3 |
                                    LadybugOutputImage.LADYBUG_RECTIFIED_CAM4 | LadybugOutputImage.LADYBUG_RECTIFIED_CAM5,
        }
    }
}
