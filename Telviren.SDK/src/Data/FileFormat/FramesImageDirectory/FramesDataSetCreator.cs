using System.IO;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Data.FileFormat;

namespace Telviren.SDK.Data.FileFormat.FramesImageDirectory
{
    /// <summary>
    /// This dataset creator is used to generate dataset out of 
    /// </summary>
    public class FramesDataSetCreator
    {
        /// <summary>
        /// All three lists are accessed only under _locker, so images and frames can be added from
        /// several threads.
        /// </summary>
        private List<IFrame> _frames;
        private List<IImageIndexEntry> _images;
        private readonly object _locker = new object();

        /// <summary>
        /// Initializes the dataset allowing for additions to the frames and images
        /// </summary>
        public FramesDataSetCreator()
        {
            _frames = new List<IFrame>();
            _images = new List<IImageIndexEntry>();
        }

        /// <summary>
        /// Internal threat save method used to add i mage to the image index
        /// </summary>
        /// <param name="f">File to add</param>
        /// <param name="streamindex">Streamindex to get</param>
        public void addImage(FileInfo f, int streamindex)
        {
            // An image is tied to the most recently added frame. Images added before any frame
            // exist are silently dropped, so a frame must be created first.
            lock (_locker)
            {
                if (_frames.Any())
                {
                    var currentFrame = _frames.Last();
                    var image = new InternalImage(currentFrame.Id);
                    image.File = f.Name;
                    image.Offset = streamindex;
                    _images.Add(image);
                }
            }
        }

        /// <summary>
        /// Returns the dataset including frames and images
        /// </summary>
        public IFramesDataSet finalize()
        {
            // Returns copies of the lists and then empties the creator, so it can be reused for
            // the next data set without sharing lists with the result.
            IFramesDataSet ds;
            lock (_locker)
            {
                ds = new InternalDataSet(_frames.ToList(), _images.ToList());
                _frames.Clear();
                _images.Clear();
            }
            return ds;
        }

        /// <summary>
        /// Internal threat save method used to add a new frame to the frames
        /// </summary>
        public IFrame newFrame()
        {
            lock (_locker)
            {
                _frames.Add(new InternalFrame());
                return _frames.Last();
            }
        }

        /// <summary>
        /// Internal threat save method used to clone the metadata of a frame to a new frame
        /// </summary>
        public IFrame newFrame(IFrame srcFrame)
        {
            // Copies every IFrame field, including Id, so the new frame shares its identity with
            // the source and later images are indexed under the same frame Id.
            lock (_locker)
            {
                _frames.Add(new InternalFrame()
                {
                    Altitude = srcFrame.Altitude,
                    Azimuth = srcFrame.Azimuth,
                    Heading = srcFrame.Heading,
                    Id = srcFrame.Id,
                    Latitude = srcFrame.Latitude,
                    Longitude = srcFrame.Longitude,
                    NMEA = srcFrame.NMEA,
                    NumberOfSatallites = srcFrame.NumberOfSatallites,
                    Pitch = srcFrame.Pitch,
                    Pose = srcFrame.Pose,
                    Quality = srcFrame.Quality,
                    Recording = srcFrame.Recording,
                    Roll = srcFrame.Roll,
                    Stamp = srcFrame.Stamp,
                });
                return _frames.Last();
            }
        }


    }
}
