using Telviren.SDK.Decoding.Interfaces;

namespace Telviren.SDK.Decoding.Codecs
{
    /// <summary>
    /// Marker type only: an image in a file format that the bitmap decoder reads (JPEG, PNG, BMP).
    /// </summary>
    public class ImageCodec : IImageCodec
    {
    }
}
