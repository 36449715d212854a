using System.Collections.Generic;

namespace Telviren.SDK.Decoding.Interfaces
{
    /// <summary>
    /// A decoder that runs transforms on each image before decoding it.
    /// </summary>
    public interface IImageDecodingStream : IImageDecoder
    {
        /// <summary>
        /// Adds transforms to run, in order, before decoding.
        /// </summary>
        void Pre(IEnumerable<IEncodedImageTransform> transforms);
    }
}
