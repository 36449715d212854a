using System.Collections.Generic;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Internal
{
    /// <summary>
    /// Factory that builds frames for a frame
    /// </summary>
    internal class FrameFactory : IFrameFactory
    {
        /// <summary>
        /// Constructs frame
        /// </summary>
        public IFrame ConstructFrame(IRecordingInfo recording, IEnumerable<IImageIndexEntry> imageIndex)
        {
            // The frame is built from the given recording and image index entries.
            return new Frame(recording, imageIndex);
        }
    }
}
