namespace Telviren.SDK.Decoding.Interfaces.Media
{
    /// <summary>
    /// Bayer layout of stippled Ladybug images. Values are the numbers of the recorded
    /// LadybugStippledFormat field (0 BGGR, 1 GBRG, 2 GRBG, 3 RGGB, 4 default), so the two convert
    /// by a cast.
    /// </summary>
    public enum LadybugStippledFormat
    {
        /// <summary>
        /// No layout recorded: the camera's default.
        /// </summary>
        None = 4
    }
}
