/*
 * Holds a dataset's frames and image index entries in two lists that start empty; the properties
 * return those same lists, so callers fill them in place.
 */
using System.Collections.Generic;

namespace Telviren.SDK.Data.FileFormat
{
    public partial class FramesDataSet : Interfaces.IFramesDataSet
    {
        private List<Interfaces.IFrame> _frames = new List<Interfaces.IFrame>();

        private List<Interfaces.IImageIndexEntry> _images = new List<Interfaces.IImageIndexEntry>();

        public List<Interfaces.IFrame> Frames { get { return _frames; } }

        public List<Interfaces.IImageIndexEntry> Images { get { return _images; } }
    }
}
