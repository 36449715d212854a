using System.Collections.Generic;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Frames and the image index entries that point to them by FrameId, as a frames file holds them.
    /// </summary>
    public interface IFramesDataSet
    {
        List<IFrame> Frames { get; }

        List<IImageIndexEntry> Images { get; }
    }
}
