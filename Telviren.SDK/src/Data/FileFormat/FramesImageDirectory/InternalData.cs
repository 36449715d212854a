/*
 * In-memory types for a dataset built from an image directory. InternalDataSet wraps given frame
 * and image lists, InternalFrame carries a frame's position, orientation and metadata, and
 * InternalImage ties an image file and offset to a frame through FrameId.
 */
using Telviren.SDK.Interfaces;
using System;
using System.Collections.Generic;

namespace Telviren.SDK.Data.FileFormat.FramesImageDirectory
{
    internal class InternalDataSet : IFramesDataSet
    {
        /// <summary>
        /// Stores the given lists themselves, so later changes to them show through the dataset.
        /// </summary>
        public InternalDataSet(List<IFrame> frames, List<IImageIndexEntry> images)
        {
            Images = images;
            Frames = frames;
        }

        public List<IFrame> Frames { get; set; }

        public List<IImageIndexEntry> Images { get; set; }
    }

    /// <summary>
    /// Datamodel for the boxFrames
    /// </summary>
    public class InternalFrame : IFrame, ICloneable
    {
        /// <summary>
        /// Each new frame gets a fresh Guid unless Id is set afterwards.
        /// </summary>
        public InternalFrame() { Id = Guid.NewGuid(); }
        /// <summary>
        /// Copies only recording, altitude, azimuth, id, heading, latitude and longitude; the other
        /// properties keep their type defaults.
        /// </summary>
        public InternalFrame(InternalFrame other)
        {
            Recording = other.Recording;
            Altitude = other.Altitude;
            Azimuth = other.Azimuth;
            Id = other.Id;
            Heading = other.Heading;
            Latitude = other.Latitude;
            Longitude = other.Longitude;
        }
        public IRecordingInfo Recording { get; set; }
        public double Altitude { get; set; }
        public double Azimuth { get; set; }
        public Guid Id { get; set; }
        public double Heading { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string NMEA { get; set; }
        public byte NumberOfSatallites { get; set; }
        public double Pitch { get; set; }
        public double Quality { get; set; }
        public double Roll { get; set; }
        public DateTime Stamp { get; set; }
        public IPose Pose { get; set; }

        /// <summary>
        /// Bare bone clone without memory duplication
        /// </summary>
        public Object Clone()
        {
            // The result shares the source's Id and has only the fields the copy constructor sets.
            return new InternalFrame(this);
        }
    }

    /// <summary>
    /// Datamodel for the index image
    /// </summary>
    public class InternalImage : IImageIndexEntry
    {
        /// <summary>
        /// The argument becomes FrameId, linking the image to that frame, while the image itself
        /// gets a new Id.
        /// </summary>
        public InternalImage(Guid location)
        {
            Id = Guid.NewGuid();
            FrameId = location;
        }

        public string File { get; set; }
        public Guid Id { get; private set; }
        public long Offset { get; set; }
        /// <summary>
        /// Every image reports "/" as its path.
        /// </summary>
        public string Path { get { return "/"; } }
        public Guid FrameId
        {
            get; private set;
        }
    }

}
