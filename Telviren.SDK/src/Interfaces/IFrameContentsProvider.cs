using System.Collections.Generic;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Reads the contents of frames from their recording.
    /// </summary>
    public interface IFrameContentsProvider
    {
        IFrameContents GetFrameContents(IFrame frame);

        /// <summary>
        /// The contents of the named streams only.
        /// </summary>
        IFrameContents GetFrameContents(IFrame frame, List<string> streamNames);
    }
}
