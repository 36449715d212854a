using System.Collections.Generic;

namespace Telviren.SDK.Decoding.Interfaces
{
    /// <summary>
    /// Recorded media before decoding: images or audio.
    /// </summary>
    public interface IEncodedMedia
    {
        /// <summary>
        /// Indices of the streams the media belongs to.
        /// </summary>
        List<int> StreamIndices { get; }
    }
}
