namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// The part of the panorama that automatic gain looks at.
    /// </summary>
    public enum LadybugAutoExposureRoi
    {
        LADYBUG_AUTO_EXPOSURE_ROI_FULL_IMAGE = 0,
        LADYBUG_AUTO_EXPOSURE_ROI_TOP_HALF = 1,
        LADYBUG_AUTO_EXPOSURE_ROI_BOTTOM_HALF = 2,
    }
}
