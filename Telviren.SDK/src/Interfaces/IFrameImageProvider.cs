namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Hands out the decoded images of frames as they come in.
    /// </summary>
    public interface IFrameImageProvider
    {
        /// <summary>
        /// Raised with the images decoded from one received frame.
        /// </summary>
        event NewFrameImagesEventHandler NewFrameImages;

        /// <summary>
        /// How the received images are decoded.
        /// </summary>
        IImageOptions ImageOptions { get; }
    }
}
