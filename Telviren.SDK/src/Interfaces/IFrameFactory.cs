using System.Collections.Generic;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Makes the frames of a recording.
    /// </summary>
    public interface IFrameFactory
    {
        IFrame ConstructFrame(IRecordingInfo recording, IEnumerable<IImageIndexEntry> imageIndex);
    }
}
