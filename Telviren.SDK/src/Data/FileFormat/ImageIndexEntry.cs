using System;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat
{
    /// <summary>
    /// One row of a frames file's image table: where an image of a frame is stored.
    /// </summary>
    public class ImageIndexEntry : IImageIndexEntry
    {
        public Guid Id { get; set; }

        public Guid FrameId { get; set; }

        public string Path { get; set; }

        public string File { get; set; }

        public long Offset { get; set; }
    }
}
