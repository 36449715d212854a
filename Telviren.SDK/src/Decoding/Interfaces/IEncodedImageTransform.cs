namespace Telviren.SDK.Decoding.Interfaces
{
    /// <summary>
    /// A step run on an encoded image before it is decoded.
    /// </summary>
    public interface IEncodedImageTransform
    {
        /// <summary>
        /// Returns the transformed image.
        /// </summary>
        IEncodedImage Transform(IEncodedImage image);
    }
}
