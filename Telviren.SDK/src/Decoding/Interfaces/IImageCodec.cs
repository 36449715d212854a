namespace Telviren.SDK.Decoding.Interfaces
{
    /// <summary>
    /// Describes how the bytes of an encoded image are coded; decoders are chosen by its type.
    /// </summary>
    public interface IImageCodec
    {
    }
}
