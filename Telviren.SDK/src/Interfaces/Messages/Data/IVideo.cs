/*
 * Media payload with its video codec and a flag for key frames.
 */
using Telviren.SDK.Decoding.Interfaces.Media;

namespace Telviren.SDK.Interfaces.Messages.Data
{
    public interface IVideo: IMedia
    {
        IVideoCodec VideoCodec { get; }
        bool KeyFrame { get; }
    }
}
