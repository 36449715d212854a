using System.Collections.Generic;
using Telviren.SDK.Interfaces.Messages;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// What a frame holds: its decoded images, its audio and the messages they came in.
    /// </summary>
    public interface IFrameContents
    {
        IEnumerable<IFrameImage> Images { get; }

        IAudioClip Audio { get; }

        IEnumerable<IMessage> RawMessages { get; }
    }
}
