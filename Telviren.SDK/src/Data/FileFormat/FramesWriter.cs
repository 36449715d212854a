/*
 * Writes a frame set to an XML file in the FramesDataSet layout that FramesReader loads. Each
 * frame becomes one Location row, followed by Image rows for the image entries whose FrameId
 * equals that frame's Id. Image entries whose FrameId matches no frame are never written.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat
{
    public static class FramesWriter
    {
        public static void SaveFrames(IFramesDataSet set, string path)
        {
            var dataSet = new FramesDataSet {RemotingFormat = SerializationFormat.Binary};
            var locations = dataSet.Tables["Location"];
            var images = dataSet.Tables["Image"];

            // Grouping by FrameId first lets each frame find its images with one dictionary lookup
            // instead of scanning the whole image list per frame.
            var imageIndices = set.Images.GroupBy(x => x.FrameId)
                                  .ToDictionary(x => x.Key, x => x.ToList());

            foreach (var frame in set.Frames)
            {
                var hasPose = frame.Pose != null;
                // The values are positional and must follow the Location table's column order; a
                // frame without a pose writes null in all four quaternion positions.
                locations.Rows.Add(frame.Id, frame.Latitude, frame.Longitude, frame.Stamp, frame.Heading, frame.Altitude,
                                   frame.Heading, frame.Quality, frame.NumberOfSatallites, frame.Roll, frame.Pitch,
                                   frame.NMEA, hasPose ? frame.Pose.W : null, hasPose ? frame.Pose.X : null,
                                   hasPose ? frame.Pose.Y : null, hasPose ? frame.Pose.Z : null);
                List<IImageIndexEntry> frameImages = null;
                if (imageIndices.TryGetValue(frame.Id, out frameImages))
                    foreach (var image in frameImages)
                    {
                        // The Path column is always written as "/", whatever the entry holds.
                        images.Rows.Add(image.Id, image.FrameId, "/", image.File, image.Offset);
                    }
            }

            // FileMode.Create replaces any existing file at the path.
            using (var fs = new FileStream(path, FileMode.Create))
            {
                // Invariant culture keeps numbers and dates culture-neutral in the XML; the
                // setting stays on the calling thread after this method returns.
                Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                dataSet.WriteXml(fs);
            }
        }
    }
}
