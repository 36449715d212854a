namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Hands out frame images as they come in.
    /// </summary>
    public interface IFrameImageProvider
    {
        event NewFrameImagesEventHandler NewFrameImages;
    }
}
