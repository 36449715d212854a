namespace Telviren.SDK.Decoding.Interfaces.Codecs
{
    /// <summary>
    /// Codec of images that are whole JPEG files.
    /// </summary>
    public interface IJPEGCodec : IImageCodec
    {
    }
}
