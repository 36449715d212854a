using System.Collections.Generic;
using Telviren.SDK.Decoding.Interfaces;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// The encoded audio of a frame, piece after piece.
    /// </summary>
    public interface IAudioClip : IEnumerable<IEncodedAudio>
    {
    }
}
