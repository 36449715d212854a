using System;
using System.Collections.Generic;
using System.IO;
using Telviren.SDK.Decoding.Codecs;
using Telviren.SDK.Decoding.Interfaces;

namespace Telviren.SDK.Data.FileFormat.FramesImageDirectory
{
    /// <summary>
    /// Implements a <see cref="IEncodedImage"/> that reads an image that is stored on the file system.
    /// That image is either a jpg or png file.
    /// </summary>
    public class FramesImageDirectoryEncodedImage : IEncodedImage
    {
        /// <summary>
        /// Stream index is kept as given; the reader passes the long offset cast to int.
        /// </summary>
        private int _streamIndex;
        private FileInfo _file;
        private byte[] _data=null;
        private readonly object _lock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="FramesImageDirectoryEncodedImage"/>
        /// </summary>
        /// <param name="streamIndex">Stream index of the image</param>
        /// <param name="f">file containing the image</param>
        public FramesImageDirectoryEncodedImage(int streamIndex, FileInfo f)
        {
            _streamIndex = streamIndex;
            _file = f;
            if (_file.Exists)
            {
                // The timestamp comes from the file's creation time and stays at default(DateTime)
                // when the file does not exist.
                GrabberStamp = File.GetCreationTime(_file.FullName);
            }
        }

        /// <summary>
        /// Gets the image data
        /// </summary>
        public byte[] ImageData
        {
            get
            {
                // The file is read once on first access. The second null check inside the lock
                // stops concurrent readers from loading it twice.
                if (_data == null) //Double locked construct
                {
                    lock (_lock)
                    {
                        if (_data == null)
                        {
                            _data = File.ReadAllBytes(_file.FullName);
                        }
                    }
                }
                return _data;
            }
        }
        /// <summary>
        /// Gets the codec on the image: a png file goes to the bitmap decoder, a jpg file to a JPEG one
        /// </summary>
        public IImageCodec Codec { get { return _file.Extension.Equals(".png", StringComparison.OrdinalIgnoreCase) ? (IImageCodec)new ImageCodec() : new JPEGCodec(); } }
        /// <summary>
        /// Gets or sets the timestamp of image saving
        /// </summary>
        public DateTime GrabberStamp { get; set; }
        /// <summary>
        /// Gets the stream index of the image
        /// </summary>
        public List<int> StreamIndices { get { return new List<int> { _streamIndex }; } }
    }
}
