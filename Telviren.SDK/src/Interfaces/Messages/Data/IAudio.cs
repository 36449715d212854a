/*
 * Media payload whose bytes are described by an audio codec.
 */
using Telviren.SDK.Decoding.Interfaces.Media;

namespace Telviren.SDK.Interfaces.Messages.Data
{
    public interface IAudio : IMedia
    {
        IAudioCodec AudioCodec { get; }
    }
}
