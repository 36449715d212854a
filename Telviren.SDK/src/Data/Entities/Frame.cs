/*
 * Holds one recorded position sample: location, attitude, satellite data, a time stamp and the
 * image index entries taken with it, tied to the recording it came from. Clone makes an
 * independent copy for editing, and Sample thins a sequence of frames by distance travelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Geometries;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Math.Gis;

namespace Telviren.SDK.Data.Entities
{
    public class Frame : IFrame, ICloneable
    {
        private readonly IRecordingInfo _recordingInfo;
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
        public List<IImageIndexEntry> ImageIndex { get; private set; }
        public IPose Pose { get; set; }

        public Frame(IRecordingInfo recordingInfo, IEnumerable<IImageIndexEntry> imageIndexEntries)
        {
            _recordingInfo = recordingInfo;
            // Copies the entries into the frame's own list; a null sequence throws from ToList.
            ImageIndex = imageIndexEntries.ToList();
        }


        public IRecordingInfo Recording
        {
            get { return _recordingInfo; }
        }

        public object Clone()
        {
            // The clone gets a new list holding the same entries, so adding or removing entries
            // does not touch the original; the recording and Pose are shared by reference.
            var clone = new Frame(_recordingInfo, ImageIndex.ToList());

            clone.Altitude = Altitude;
            clone.Azimuth = Azimuth;
            clone.Heading = Heading;
            clone.Id = Id;
            clone.Latitude = Latitude;
            clone.Longitude = Longitude;
            clone.NMEA = NMEA;
            clone.NumberOfSatallites = NumberOfSatallites;
            clone.Pitch = Pitch;
            clone.Pose = Pose;
            clone.Quality = Quality;
            clone.Roll = Roll;
            clone.Stamp = Stamp;

            return clone;
        }

        /// <summary>
        /// Yields the first frame and then each frame whose distance from the last yielded frame
        /// reaches distanceInMeters; with a 10 m step and frames at 0, 4, 8, 12, 15 and 23 m along
        /// a straight line, it returns those at 0, 12 and 23. An empty input yields nothing.
        /// </summary>
        public static IEnumerable<IFrame> Sample(IEnumerable<IFrame> frames, float distanceInMeters)
        {
            if (frames.Count() == 0) yield break;
            var currentCoordinate = new Coordinate(frames.First().Longitude, frames.First().Latitude);
            yield return frames.First();
            foreach (Frame f in frames)
            {
                var sampleCoordinate = new Coordinate(f.Longitude, f.Latitude);
                // For each point, latitude (Y) is passed before longitude (X).
                var distance = CalculationsDistance.Distance(sampleCoordinate.Y, sampleCoordinate.X, currentCoordinate.Y, currentCoordinate.X);
                if (distance >= distanceInMeters)
                {
                    // Distance is measured from the last kept frame, not the previous one, so
                    // small steps add up until one crosses the threshold.
                    currentCoordinate = sampleCoordinate;
                    yield return f;
                }
            }
        }
    }
}
