namespace Telviren.SDK.Decoding.Interfaces
{
    /// <summary>
    /// An encoded image that is one packet of a video stream.
    /// </summary>
    public interface IEncodedStreamImage : IEncodedImage
    {
        /// <summary>
        /// Presentation time stamp: the image's position in the stream.
        /// </summary>
        uint Pts { get; set; }

        /// <summary>
        /// True if the image can be decoded without earlier images.
        /// </summary>
        bool IsKeyFrame { get; set; }
    }
}
