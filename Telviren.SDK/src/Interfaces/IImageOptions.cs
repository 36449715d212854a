using Telviren.SDK.Decoding.Interfaces;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// How the images of a frame are to be decoded: the decoding options, whether to rectify
    /// them and whether Ladybug images come out as one equirectangular panorama.
    /// </summary>
    public interface IImageOptions
    {
        bool Rectify { get; set; }

        bool AsEquirectangular { get; set; }

        IDecodingOptions Decoding { get; set; }
    }
}
