/*
 * Loads a recording's frames XML into a typed FramesDataSet and turns each Location row into a
 * frame built by the injected factory, attaching the image entries whose Location column equals
 * that row's GUID. Progress is reported in two phases. Reading the XML is counted up front as a
 * quarter of the Location row count, then each converted row adds one. Completed fires once after
 * the last row. The internal overload takes an already loaded data set and starts progress at
 * zero.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat
{
    public class FramesReader
    {
        /// <summary>
        /// Passed to the factory for every frame, and the source of the XML path.
        /// </summary>
        private readonly IRecordingInfo _recording;
        private readonly IFrameFactory _factory;

        public event EventHandler<ProgressEventArgs> Progress;
        public event EventHandler Completed;

        public FramesReader(IFrameFactory factory, IRecordingInfo recording)
        {
            _factory = factory;
            _recording = recording;
        }

        /// <summary>
        /// TransformToFramesList returns a fully built List rather than a lazy sequence, so the
        /// file can be closed when the using block ends without cutting off enumeration.
        /// </summary>
        public IEnumerable<IFrame> ReadFrames()
        {
            using (var fs = File.OpenRead(_recording.FramesXmlPath))
                return ReadFrames(fs);
        }

        /// <summary>
        /// No XML is read here, so no up-front progress event is raised; the total is just the
        /// Location row count.
        /// </summary>
        internal IEnumerable<IFrame> ReadFrames(FramesDataSet dataSet)
        {
            return TransformToFramesList(dataSet);
        }

        private IEnumerable<IFrame> ReadFrames(Stream stream)
        {
            var framesDataSet = new FramesDataSet();
            framesDataSet.RemotingFormat = SerializationFormat.Binary;
            framesDataSet.ReadXml(stream);
            // Example: 200 Location rows give progress 50 and totalWork 250, so the first event
            // reports 50 of 250 and the last row reports 250 of 250; the int cast truncates, so 3
            // rows start at 0.
            var progress = (int) (framesDataSet.Location.Count*0.25);
            var totalWork = progress + framesDataSet.Location.Count;

            OnProgress(progress, totalWork);
            return TransformToFramesList(framesDataSet, progress);
        }

        private void OnProgress(int progress, int totalWork)
        {
            if (Progress != null)
            {
                Progress(this, new ProgressEventArgs(progress, totalWork, "Loading frames"));
            }
        }

        private void OnCompleted()
        {
            if (Completed != null)
            {
                Completed(this, EventArgs.Empty);
            }
        }

        private IEnumerable<IFrame> TransformToFramesList(FramesDataSet dataSet)
        {
            return TransformToFramesList(dataSet, 0);
        }

        private IEnumerable<IFrame> TransformToFramesList(FramesDataSet dataSet, int progress)
        {
            var result = new List<IFrame>();

            // Indexing an ILookup with a key it lacks yields an empty sequence, so a Location with
            // no Image rows still gets a frame, just with no images.
            var lookup = dataSet.Image.Rows.Cast<FramesDataSet.ImageRow>().ToLookup(x => x.Location, x => x);

            // Recomputed the same way as in the stream overload, so both events agree on the
            // total.
            var totalWork = progress + dataSet.Location.Count;
            foreach (FramesDataSet.LocationRow loc in dataSet.Location.Rows)
            {
                var images = TransformToImageList(lookup[loc.GUID]);

                var frame = _factory.ConstructFrame(_recording, images);
                frame.Altitude = loc.Altitude;
                frame.Azimuth = loc.Azimuth;
                frame.Id = loc.GUID;
                frame.Heading = loc.Heading;
                frame.Latitude = loc.Lattitude;
                frame.Longitude = loc.Longtitude;
                // Reading a DBNull column through a typed row property throws, so the null check
                // has to come before the read.
                frame.NMEA = loc.IsNMEANull() ? null : loc.NMEA;
                frame.NumberOfSatallites = loc.NumberOfSatallites;
                frame.Pitch = loc.Pitch;
                frame.Quality = loc.Quality;
                frame.Roll = loc.Roll;
                frame.Stamp = loc.Stamp;

                // A pose is built only when all four quaternion columns are present; otherwise
                // Pose keeps whatever the factory gave it.
                if (!loc.IsQwNull() && !loc.IsQxNull() && !loc.IsQyNull() && !loc.IsQzNull())
                {
                    frame.Pose = new Pose(loc.Qw, loc.Qx, loc.Qy, loc.Qz);
                }

                result.Add(frame);
                progress++;

                OnProgress(progress, totalWork);
            }
            // Raised even when there are no Location rows.
            OnCompleted();

            return result;
        }

        /// <summary>
        /// Maps each Image row to an entry with File, Id, Offset and Path copied across; the Select
        /// is deferred until the sequence is enumerated.
        /// </summary>
        private static IEnumerable<IImageIndexEntry> TransformToImageList(IEnumerable<FramesDataSet.ImageRow> images)
        {
            return images.Select(i => new ImageIndexEntry()
            {
                File = i.File,
                Id = i.GUID,
                Offset = i.Offset,
                Path = i.Path
            }).Cast<IImageIndexEntry>();
        }

        /// <summary>
        /// Filters by scanning every row for a matching Location, instead of using a prebuilt
        /// lookup, and yields the concrete entry type.
        /// </summary>
        private static IEnumerable<ImageIndexEntry> GetImagesForFrame(IEnumerable<FramesDataSet.ImageRow> images, Guid id)
        {
            return images.Where(i => i.Location == id).Select(i => new ImageIndexEntry()
            {
                File = i.File,
                Id = i.GUID,
                Offset = i.Offset,
                Path = i.Path
            });
        }
    }
}
