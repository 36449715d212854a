using System;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Where one image of a frame is stored: the stream (or file) and the offset in it.
    /// </summary>
    public interface IImageIndexEntry
    {
        Guid Id { get; }

        /// <summary>
        /// Id of the frame the image belongs to.
        /// </summary>
        Guid FrameId { get; }

        /// <summary>
        /// Folder of the file, relative to the recording; "/" for the recording itself.
        /// </summary>
        string Path { get; }

        /// <summary>
        /// Name of the device stream, or of the image file.
        /// </summary>
        string File { get; }

        /// <summary>
        /// Position of the image in its stream.
        /// </summary>
        long Offset { get; }
    }
}
