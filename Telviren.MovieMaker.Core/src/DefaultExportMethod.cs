/*
 * Exports the frames of one or more recordings in three ways: as a new HRS recording, as
 * per-stream image or video files, or as rendered equirectangular panoramas. Frames from several
 * streams are merged into one sorted set. The set's comparer orders frames by the position of
 * their recording in the shared _recordings list, then by time stamp. _recordings must therefore
 * be filled before a set is built or compared. Each export reports progress through the context
 * and stops early when cancellation is pending. With metadata enabled, it can also write
 * frames.xml files and setup.hsf copies next to the output.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Telviren.Interfaces;
using Telviren.MovieMaker.Utils;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Decoding.Interfaces.Media;
using Telviren.SDK.Encoding;
using Telviren.SDK.Imaging;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Messages.Data;
using Telviren.SDK.Interfaces.Messages.Types;
using Telviren.SDK.Math.Camera;
using Telviren.SDK.Messages;
using Telviren.SDK.Messages.Coordinates;
using Telviren.SDK.Views.Window;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace Telviren.MovieMaker.Core
{
    /// <summary>
    /// Acts as its own frame comparer so that SortedSet&lt;IFrame&gt; instances built here place
    /// frames of earlier recordings first. Frames with equal recording and time stamp count as one
    /// entry.
    /// </summary>
    public class DefaultExportMethod : ExportMethodBase, IComparer<IFrame>
    {
        /// <summary>
        /// Argument template for the external blending tool: {0} is the quoted output file and {1}
        /// is the space-separated list of quoted input TIFF files.
        /// </summary>
        const string _multiblendArguments = "--nocrop --cache --wideblend --compression=100 -o {0} {1}";

        /// <summary>
        /// Guards against calling the base Dispose more than once.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Timing stopwatch, read and restarted only by the DEBUG-only helpers ElapsedTime and
        /// StartTimer.
        /// </summary>
        private Stopwatch _sw;

        /// <summary>
        /// Fixed output path for the blended panorama in the temp folder; it is deleted and
        /// rewritten for each blended frame.
        /// </summary>
        readonly string _multiblendResult = Path.Combine(Path.GetTempPath(), "result.jpg");

        /// <summary>
        /// Recording order used by Compare; an export method refills it before building a frame
        /// set, so its contents decide how frames sort.
        /// </summary>
        private readonly List<Recording> _recordings = new List<Recording>();

        public DefaultExportMethod()
            : base("Default")
        {
            _sw = new Stopwatch();
        }

        protected DefaultExportMethod(string methodName)
            : base(methodName)
        {
            _sw = new Stopwatch();
        }

        /// <summary>
        /// Orders frames first by recording position, then by Stamp. Two frames from different
        /// streams with the same recording and stamp compare as 0, and that is what lets the frame
        /// sets merge them into one entry.
        /// </summary>
        public int Compare(IFrame x, IFrame y)
        {
            var recordingPriority = Compare(x.Recording, y.Recording);

            if (recordingPriority == 0)
            {
                return x.Stamp.CompareTo(y.Stamp);
            }

            return recordingPriority;
        }

        /// <summary>
        /// Returns the difference of the two recordings' positions in _recordings; for example
        /// positions 2 and 0 give 2, so x sorts after y. A recording missing from the list gets
        /// index -1 and so sorts before every listed one.
        /// </summary>
        public int Compare(IRecordingInfo x, IRecordingInfo y)
        {
            int RecordingInfoIndex1 = _recordings.FindIndex(r => r.RecordingInfo == x);
            int RecordingInfoIndex2 = _recordings.FindIndex(r => r.RecordingInfo == y);

            return RecordingInfoIndex1 - RecordingInfoIndex2;
        }

        /// <summary>
        /// Builds a merged, time-sorted frame set from every stream fragment and writes it as a new
        /// recording named "HRSExport" under context.FileName. Each frame's raw messages are
        /// rewritten with a geographic and a UTC coordinate, and an extra nmea message is added per
        /// frame.
        /// </summary>
        public override void ExportAsHRS(IExportMethodContext context)
        {
            MessageFactory messageFactory = new MessageFactory();

            // Compare relies on this list, so it must hold the context's recordings before the
            // sorted set below is filled.
            _recordings.Clear();
            _recordings.AddRange(context.Recordings);

            // The set uses this instance as comparer, so frames equal by recording and stamp
            // collapse into one entry.
            ICollection<IFrame> frameSet = new SortedSet<IFrame>(this);

            for (int i = 0; i < context.Streams.Count; i++)
            {
                List<IStreamFragment> fragments = context.Streams[i].GetFragments();

                for (int j = 0; j < fragments.Count; j++)
                {
                    // A stream's StartFrom shifts where its images come from: with StartFrom 2,
                    // output frame 10 takes this stream's image entry from frame 12.
                    int startOffset = context.Streams[i].StartFrom;

                    for (int currFrame = fragments[j].In.Index; currFrame <= fragments[j].Out.Index; currFrame++)
                    {
                        Frame f;
                        Frame sourceFrame;

                        // The output frame is a clone with its image index emptied, so only image
                        // entries of the exported streams end up in it.
                        f = (Frame)((ICloneable)context.Streams[i].GetFrame(context.Recordings, currFrame)).Clone();
                        sourceFrame = (Frame)context.Streams[i].GetFrame(context.Recordings, currFrame + startOffset);

                        f.ImageIndex.Clear();

                        if (f != null && sourceFrame != null)
                        {
                            // Only the image entry whose File matches this stream's name is
                            // carried over; a frame without one is left out for this stream.
                            IImageIndexEntry devImage = sourceFrame.ImageIndex.Where(x => x.File == context.Streams[i].Name).FirstOrDefault();

                            if (devImage != null)
                            {
                                // When another stream already added a frame with the same
                                // recording and stamp, the stored instance is fetched and gets
                                // this stream's image too, so one frame can carry images of
                                // several streams.
                                if (frameSet.Contains(f))
                                {
                                    f = (Frame)frameSet.First(x => Compare(x, f) == 0);
                                }
                                else
                                {
                                    frameSet.Add(f);
                                }

                                f.ImageIndex.Add(devImage);
                            }
                        }
                    }
                }
            }

            // Sampling by interval replaces the sorted set with a plain list, so the writing loop
            // below works on the thinned frames in the same order.
            if (context.ExportWithInterval)
            {
                frameSet = Frame.Sample(frameSet, context.Interval).ToList();
            }

            if (context.WriteMetadata)
            {
                SaveMetaData(context, context.FileName, frameSet.ToArray(), false);
            }

            // The writer is disposed on every exit from this block, including a cancellation
            // return.
            using (var writer = new RecordingWriter(context.FileName, "HRSExport"))
            {
                for (int i = 0; i < frameSet.Count; i++)
                {
                    if (context.CancellationPending)
                    {
                        context.ReportProgress(0);
                        return;
                    }

                    // ElementAt walks the collection from the start on each call.
                    var frame = (Frame)frameSet.ElementAt(i);

                    var contents = ContentsProvider.GetFrameContents(frame);

                    var geoGraphicCoordinates = new GeoGraphicCoordinateSimple(true, frame.Stamp, frame.Latitude,
                        frame.Longitude, frame.Altitude, frame.Roll, frame.Pitch, frame.Heading);
                    var utcTimeCoordinate = messageFactory.GetUTCTimeCoordinate(frame.Stamp);

                    // Existing coordinates are replaced so every written message carries exactly
                    // the frame's position and orientation plus its UTC time.
                    foreach (var m in contents.RawMessages)
                    {
                        m.Coordinates.Clear();
                        m.Coordinates.Add(geoGraphicCoordinates);
                        m.Coordinates.Add(utcTimeCoordinate);

                        writer.Write(m.SourceId, m);
                    }

                    // One nmea message per frame carries the same coordinates, written under its
                    // own source id.
                    var nmeaMsg = messageFactory.GetMessage("nmea");
                    nmeaMsg.Coordinates.Add(geoGraphicCoordinates);
                    nmeaMsg.Coordinates.Add(utcTimeCoordinate);

                    writer.Write("nmea", nmeaMsg);

                    // Integer progress percentage, e.g. frame index 25 of 50 gives 50; 100 is
                    // reported only after the loop.
                    var currentProgress = 100 * i / frameSet.Count;
                    context.ReportProgress(currentProgress);
                }

                // The first recording's setup file, if it has one, is copied into the export
                // folder and replaces any existing copy.
                if (context.Recordings[0].RecordingInfo.HasSetupFile)
                {
                    File.Copy(context.Recordings[0].RecordingInfo.SetupFilePath, context.FileName + "\\HRSExport\\setup.hsf", true);
                }
            }

            context.ReportProgress(100);
        }

        /// <summary>
        /// Writes each image stream's frames as RAW, JPEG, TIFF, PNG, BMP or one video file per
        /// fragment, chosen by ConversionMethod. A first pass counts the frames to convert and
        /// picks a unit name that is added to the metadata of every image stream. For JPEG with
        /// metadata, the per-stream frames.xml files are then merged into one combined file.
        /// </summary>
        public override void ExportFrames(IExportMethodContext context)
        {
            int streamCount = 0;
            string unitName = "";
            string filename = context.FileName;
            // Shared by every video opened below; it is set once from the first frame written to
            // any video, not per fragment.
            DateTime timestampBegin = System.DateTime.MinValue;
            var totalNrFramesToConvert = 0;



            for (int j = 0; j < context.Streams.Count; j++)
            {
                List<IStreamFragment> fragments = context.Streams[j].GetFragments();
                if (fragments.Count > 0)
                {
                    streamCount++;
                }

                totalNrFramesToConvert += this.getTotalNrFramesToConvert(fragments);


                // This is the code to find the unit name.

                if (fragments.Count > 0 && context.Streams[j].IsImage == false)
                {
                    // If several non-image streams have fragments, the last one in stream order
                    // gives the name.
                    unitName = context.Streams[j].Name;
                }

            }


            // Counts converted frames across all streams and fragments, giving a progress figure
            // out of totalNrFramesToConvert.
            int processedFramesCounter = 0;
            for (int stream = 0; stream < context.Streams.Count; stream++)
            {
                if (context.Streams[stream].IsImage)
                {
                    // Metadata handed to the save and content calls is the stream name, followed
                    // by the unit name when one was found.
                    var metadata = new List<string>();
                    metadata.Add(context.Streams[stream].Name);
                    if(unitName != string.Empty)
                    {
                        metadata.Add(unitName);
                    }

                    int startOffset = context.Streams[stream].StartFrom;

                    List<IStreamFragment> fragments;

                    fragments = context.Streams[stream].GetFragments();

                    for (int piece = 0; piece < fragments.Count; piece++)
                    {
                        bool bAviOpen = false;
                        // A new writer per fragment, so each fragment of a video stream becomes
                        // its own file.
                        VideoWriter Avi = new VideoWriter();

                        int startPiece = fragments[piece].In.Index;
                        int endPiece = fragments[piece].Out.Index;

                        if (context.WriteMetadata)
                        {
                            // Video formats get a single metadata file for the fragment; the image
                            // formats get per-frame metadata.
                            bool createSingleMetaData = (context.ConversionMethod == "AVI" || context.ConversionMethod == "FLV" || context.ConversionMethod == "MP4") ? true : false;

                            SaveMetaData(context, filename, startPiece, endPiece, createSingleMetaData);
                        }


                        for (int currFrame = startPiece; currFrame <= endPiece; currFrame++)
                        {
                            if (context.CancellationPending || Cancel == true)
                            {
                                context.ReportProgress(0);
                                return;
                            }

                            // Maps the stream-adjusted global frame index to the recording that
                            // holds it.
                            context.ExportWorker.RecordingIndex = getRecordingIndex(currFrame - startOffset, context.Recordings);

                            int frameOffsetInRecording = currFrame - startOffset;

                            // Subtracts the frame counts of earlier recordings to get a local
                            // index; e.g. counts 100 and 80 with global index 130 give recording
                            // 1, offset 30.
                            for (int index = 0; index < context.ExportWorker.RecordingIndex; index++)
                            {
                                frameOffsetInRecording -= context.Recordings[index].Frames.Count;
                            }

                            // Frames that fall before the first recording, or for which no
                            // recording is found, are skipped and not counted for progress.
                            if (context.ExportWorker.RecordingIndex < 0 || frameOffsetInRecording < 0)
                            {
                                continue;
                            }

                            if (context.ConversionMethod == "RAW")
                            {
                                saveRaw(context, frameOffsetInRecording, currFrame, filename, context.Streams[stream].Name, metadata);
                            }
                            if (context.ConversionMethod == "JPEG")
                            {
                                uint quality = 0;
                                // Quality is a percentage string here; "85%" gives quality 85.
                                string qual = context.Quality.Substring(0, context.Quality.LastIndexOf('%'));
                                quality = Convert.ToUInt32(qual);
                                saveAsJPEG(context, frameOffsetInRecording, currFrame, filename, context.Streams[stream].Name, quality, metadata);
                            }
                            else if (context.ConversionMethod == "TIFF")
                            {
                                saveAsTIFF(context, frameOffsetInRecording, currFrame, filename, context.Streams[stream].Name, metadata);
                            }
                            else if (context.ConversionMethod == "PNG" || context.ConversionMethod == "BMP")
                            {
                                saveAsImage(context, frameOffsetInRecording, currFrame, filename, context.Streams[stream].Name, metadata, context.ConversionMethod);
                            }
                            else if (context.ConversionMethod == "AVI" || context.ConversionMethod == "FLV" || context.ConversionMethod == "MP4")
                            {
                                // The video file is opened at the first usable frame of the
                                // fragment.
                                if (!bAviOpen)
                                {
                                    filename = context.FileName;


                                    // A dot after the first character of the target name marks its
                                    // extension, which is kept; otherwise the lower-cased format
                                    // name is used.
                                    var extension = "." + context.ConversionMethod.ToLower();
                                    var dot = filename.LastIndexOf('.');
                                    if (dot > 0)
                                    {
                                        extension = filename.Substring(dot);
                                        filename = filename.Substring(0, filename.LastIndexOf('.'));

                                    }

                                    // The name gains the stream name and the frame range, e.g.
                                    // "out.mp4", stream "cam0", fragment 10 to 20 with StartFrom
                                    // -3 gives "out.cam0.7-20.mp4"; a negative start is written as
                                    // 0.
                                    int number = startPiece + startOffset;
                                    filename = filename + "." + context.Streams[stream].Name + "." + (number < 0 ? 0 : number) + "-" + endPiece;
                                    int bitRate = 1000000;
                                    // Quality here is "<kbit> ...", for example "2000 kbit" gives
                                    // 2,000,000 bit/s. Without a space the default bit rate stays.
                                    if (context.Quality.LastIndexOf(' ') > 0)
                                    {
                                        bitRate = 1000 * Convert.ToInt32(context.Quality.Substring(0, context.Quality.LastIndexOf(' ')));
                                    }

                                    int width = context.Streams[stream].Width;
                                    int height = context.Streams[stream].Height;

                                    // Streams without a stored size take it from the matching
                                    // device image in the current frame.
                                    if (width == 0 || height == 0)
                                    {
                                        IFrameContents contents = ContentsProvider.GetFrameContents(context.Recordings[context.ExportWorker.RecordingIndex].Frames[frameOffsetInRecording], metadata);

                                        IEnumerable<IFrameImage> images = contents.Images;

                                        foreach (IFrameImage image in images)
                                        {
                                            if (image.Device == context.Streams[stream].Name)
                                            {
                                                width = image.Width;
                                                height = image.Height;
                                            }
                                        }

                                        // Not able to find stream imagesize.
                                        if (width == 0 || height == 0)
                                        {
                                            // No size was found, so the video stays closed and the
                                            // next frame tries to open it again.
                                            continue;
                                        }
                                    }

                                    // All three video formats are written with the MPEG4 codec at
                                    // the context's frame rate.
                                    Avi.Open(filename + extension, width, height, context.FPS, VideoCodec.MPEG4, bitRate);

                                    bAviOpen = Avi.IsOpen;

                                    if (timestampBegin == DateTime.MinValue)
                                    {
                                        timestampBegin = context.Streams[stream].GetFrame(context.Recordings, currFrame).Stamp;
                                    }
                                }


                                saveAsMovie(context, Avi, frameOffsetInRecording, context.Streams[stream].Name, metadata, timestampBegin);
                            }


                            // For example the 30th converted frame of 120 reports 25.
                            var currentProgress = 100 * (++processedFramesCounter) / totalNrFramesToConvert;
                            context.ReportProgress(currentProgress);
                        }

                        // Disposing the writer closes the fragment's video before the next
                        // fragment starts a new one.
                        if (bAviOpen)
                        {
                            Avi.Dispose();
                            bAviOpen = false;
                        }


                        //  Export separate xml-file.
                        if (context.ConversionMethod.Equals("jpeg", StringComparison.OrdinalIgnoreCase) ||
                            context.ConversionMethod.Equals("raw", StringComparison.OrdinalIgnoreCase))
                        {
                            if (context.WriteMetadata)
                            {
                                // JPEG and RAW exports write a frames.xml for the stream after
                                // each fragment.
                                ExportFramesXml(context, stream);
                            }
                        }
                    }
                }
            }


            //  Export combined jpeg xml-file.
            if (context.ConversionMethod.Equals("jpeg", StringComparison.OrdinalIgnoreCase))
            {
                if (context.WriteMetadata)
                {
                    //  Export one combined xml-file.

                    try
                    {
                        //  Copy setup file to storage.
                        var recordingPath = context.Recordings.First().RecordingInfo.Path;
                        // The setup file is looked for directly inside the first recording's
                        // folder.
                        var setupFileSource = Path.Combine(recordingPath, "setup.hsf");
                        // An existing setup file at the destination is overwritten.
                        var setupFileDest = Path.Combine(context.FileName, Path.GetFileName(recordingPath), "setup.hsf");
                        if (File.Exists(setupFileSource))
                        {
                            File.Copy(setupFileSource, setupFileDest, true);
                        }

                        // The combined data set takes its Location and Image tables as templates
                        // and is filled from every per-stream frames.xml.
                        var combinedDataSet = new FramesDataSet()
                        {
                            RemotingFormat = SerializationFormat.Binary
                        };
                        var locationDataTable = combinedDataSet.Tables["Location"];
                        var imageDataTable = combinedDataSet.Tables["Image"];

                        // Add locations sorted by time stamps
                        var sortedTimeStampIndex = locationDataTable.Columns.IndexOf("Stamp");
                        // Rows are ordered by their Stamp column; since the set drops elements
                        // that compare equal, a location whose stamp is already present is not
                        // added again.
                        var combinedLocations = new SortedSet<DataRow>(
                            Comparer<DataRow>.Create((a, b) => a.Field<DateTime>(sortedTimeStampIndex) .CompareTo(b.Field<DateTime>(sortedTimeStampIndex)))
                            );

                        // Add images
                        var combinedImages = new List<DataRow>();
                        // Searches the whole output tree, so every frames.xml below
                        // context.FileName, including one written before, is merged.
                        foreach (
                            // Save image path for each file saved
                            var file in Directory.GetFiles(context.FileName, "frames.xml", SearchOption.AllDirectories)
                        )
                        {
                            var set = new FramesDataSet();
                            set.RemotingFormat = SerializationFormat.Binary;
                            set.ReadXml(file);

                            foreach (FramesDataSet.LocationRow row in set.Location)
                            {
                                combinedLocations.Add(row);
                            }

                            foreach (FramesDataSet.ImageRow image in set.Image)
                            {
                                // Each image row's Path becomes the name of the folder that holds
                                // its frames.xml, i.e. the stream folder, so the combined file can
                                // find the image.
                                image.Path = Path.GetFileName(Path.GetDirectoryName(file));

                                combinedImages.Add(image);
                            }
                        }

                        // Import to combined xml file
                        foreach (DataRow location in combinedLocations)
                        {
                            // ImportRow copies rows from the other data sets into this one's
                            // tables.
                            locationDataTable.ImportRow(location);
                        }

                        foreach (DataRow image in combinedImages)
                        {
                            imageDataTable.ImportRow(image);
                        }


                        //  Overwrite the original xml-file.
                        filename = Path.Combine(context.FileName, Path.GetFileName(recordingPath), "frames.xml");
                        // The combined file goes to the recording folder under the output root,
                        // replacing a frames.xml already there; failures are only logged to the
                        // console.
                        combinedDataSet.WriteXml(filename);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("ExportCombinedFramesXml: (" + ex.ToString() + ")");
                    }
                }
            }

            context.ReportProgress(100);
        }

        /// <summary>
        /// Finalizes the metadata collected by context.Creator and saves it as frames.xml in
        /// &lt;output&gt;/&lt;first recording folder name&gt;/&lt;stream name&gt;; exceptions are
        /// written to the console and not rethrown.
        /// </summary>
        public override void ExportFramesXml(IExportMethodContext context, int streamIndex)
        {
            try
            {
                var framesDataSet = context.Creator.finalize();

                var recordingPath = context.Recordings.First().RecordingInfo.Path;

                var fileName = Path.Combine(context.FileName, Path.GetFileName(recordingPath), context.Streams[streamIndex].Name);

                FramesWriter.SaveFrames(framesDataSet, Path.Combine(fileName, "frames.xml"));
            }
            catch (Exception e)
            {
                Console.WriteLine("ExportFramesXml: (" + e.ToString() + ")");
            }
        }


        /// <summary>
        /// Builds panoramas either into one folder for all recordings or into a folder tree that
        /// mirrors each recording's path.
        /// </summary>
        public override void ExportFramesAsEquiRectangular(IExportMethodContext context)
        {
            if (context.BuildFolderStructure)
            {
                ExportEquiTree(context);
                return;
            }

            ExportEquiFlat(context);
        }


        /// <summary>
        /// The base class is disposed only on the first call; later calls just keep the flag set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
                base.Dispose(disposing);

            _disposed = true;
        }

        /// <summary>
        /// Collects all the Frames needed for the export operation
        /// </summary>
        /// <param name="context">exportcontext</param>
        /// <param name="recordings">lists of recordings</param>
        /// <returns>A set of frames for each stream</returns>
        public ICollection<IFrame> CreateFrameSet(IExportMethodContext context, List<Recording> recordings)
        {
            //createframes
            ICollection<IFrame> frameSet = new SortedSet<IFrame>(this);

            //for each streams
            for (int i = 0; i < context.Streams.Count; i++)
            {
                // Same merging as in ExportAsHRS, but built from the given recordings and returned
                // instead of written.
                List<IStreamFragment> fragments = context.Streams[i].GetFragments();

                // for each streampiece
                for (int j = 0; j < fragments.Count; j++)
                {
                    // Positive StartFrom values take the image entry from a later frame than the
                    // frame it is stored in.
                    int startOffset = context.Streams[i].StartFrom;

                    //calculate different from startOffset
                    int start = fragments[j].In.Index;
                    // The end is clipped to the total frame count and is exclusive here, so one
                    // is added to the inclusive Out index used by the other exports.
                    int end =
                        Math.Min(fragments[j].Out.Index + 1,
                            recordings.Select(x => x.Frames.Count).Sum());// Clip-length

                    // End is clipped to the total frames of all given recordings, so with 150
                    // frames and Out index 200 the loop stops after index 149.
                    for (int currFrame = start; currFrame < end; currFrame++)
                    {
                        Frame f;
                        Frame sourceFrame;

                        f = (Frame)((ICloneable)context.Streams[i].GetFrame(recordings, currFrame)).Clone();
                        sourceFrame = (Frame)context.Streams[i].GetFrame(recordings, currFrame + startOffset);

                        f.ImageIndex.Clear();

                        if (f != null && sourceFrame != null)
                        {
                            IImageIndexEntry devImage = sourceFrame.ImageIndex.Where(x => x.File == context.Streams[i].Name).FirstOrDefault();

                            if (devImage != null)
                            {
                                if (frameSet.Contains(f))
                                {
                                    f = (Frame)frameSet.First(x => Compare(x, f) == 0);
                                }
                                else
                                {
                                    frameSet.Add(f);
                                }

                                f.ImageIndex.Add(devImage);
                            }
                        }
                    }
                }
            }
            return frameSet;
        }

        /// <summary>
        /// Calls to this method exist only in DEBUG builds; otherwise they are removed.
        /// </summary>
        [Conditional("DEBUG")]
        private void ElapsedTime()
        {
            Console.WriteLine("Elapsed: {0}", _sw.ElapsedMilliseconds);
        }

        /// <summary>
        /// All recordings share one frame set and one output folder; the first recording supplies
        /// the camera and setup configuration.
        /// </summary>
        private void ExportEquiFlat(IExportMethodContext context)
        {
            _recordings.Clear();
            _recordings.AddRange(context.Recordings);

            var frameSet = this.CreateFrameSet(context, this._recordings);


            ExportFramesEqui(context, ref frameSet, context.FileName, this._recordings.First());
        }

        /// <summary>
        /// Each recording is exported on its own, with _recordings holding only that recording
        /// while its frame set is built.
        /// </summary>
        private void ExportEquiTree(IExportMethodContext context)
        {
            // The longest common prefix of all recording paths is cut off so each output folder
            // keeps only the differing part of the path.
            string[] paths = context.Recordings.Select(x => x.RecordingInfo).Select(y => y.Path).ToArray();
            string commonPathRoot = DirectoryUtil.GetLongestCommonPrefix(paths);

            foreach (Recording recording in context.Recordings)
            {
                _recordings.Clear();
                _recordings.Add(recording);

                ICollection<IFrame> frameSet = this.CreateFrameSet(context, this._recordings);

                // Locates the common prefix in this recording's path; the remainder after it names
                // the output subfolder, e.g. prefix "D:\data\" and path "D:\data\run1" give
                // "run1".
                int pathPrefixLength = recording.RecordingInfo.Path.LastIndexOf(commonPathRoot);

                string filename = Path.Combine(context.FileName, recording.RecordingInfo.Path.Substring(pathPrefixLength + commonPathRoot.Length));


                if (!Directory.Exists(filename))
                {
                    Directory.CreateDirectory(filename);
                }

                ExportFramesEqui(context, ref frameSet, filename, recording);
            }
        }

        /// <summary>
        /// Renders each frame's images into an off-screen panoramic view and stores the result as
        /// JPEG, PNG, BMP, a video or an HRS recording. The external tool is used instead of a
        /// plain screenshot when multiblend is set. frameSet is passed by ref because interval
        /// sampling replaces it.
        /// </summary>
        private void ExportFramesEqui(IExportMethodContext context, ref ICollection<IFrame> frameSet, string filename, Recording recording)
        {
            if (context.ExportWithInterval)
            {
                frameSet = Frame.Sample(frameSet, context.Interval).ToList();
            }

            // Video timestamps are written relative to the first frame in the set; its stamp is
            // taken on the first pass of the loop.
            DateTime currentTimeStamp = DateTime.MinValue;
            DateTime firstTimeStamp = currentTimeStamp;

            IFrame frame = null;
            VideoWriter Avi = new VideoWriter();
            string multiblendResult = null;
            IDictionary<int, string> streamIndexToTiffMapping = null;
            ProcessStartInfo multiblendInfo = null;
            Process multiblendProcess = null;
            RecordingWriter recordingWriter = null;
            IMessageFactory factory = null;
            IRational fps = null;
            bool bAVIOpen = false;
            var creator = context.Creator;

            // HRS output collects the rendered panoramas as MJPEG video messages, with the frame
            // time base set to 1/FPS.
            if (context.ConversionMethod == "HRS")
            {
                recordingWriter = new RecordingWriter(filename, "Panorama");
                factory = new MessageFactory();
                fps = factory.GetRational(1, (uint)context.FPS);
            }

            // The blending tool runs hidden without a shell, once per blended frame, through the
            // same Process object.
            if (context.Multiblend)
            {
                multiblendResult = this._multiblendResult;
                streamIndexToTiffMapping = new Dictionary<int, string>();
                multiblendInfo = new ProcessStartInfo();
                multiblendInfo.CreateNoWindow = true;
                multiblendInfo.UseShellExecute = false;

                // A 64-bit process starts the x64 build of the tool.
                if (Environment.Is64BitProcess)
                {
                    multiblendInfo.FileName = "multiblend_x64.exe";
                }
                else
                {
                    multiblendInfo.FileName = "multiblend.exe";
                }

                multiblendInfo.WindowStyle = ProcessWindowStyle.Hidden;

                multiblendProcess = new Process();
                multiblendProcess.StartInfo = multiblendInfo;
            }

            //set dimensions
            context.CameraOffScreenWindow.Resize(context.ImageSize);

            // Size and render mode are set once before the loop and apply to every rendered frame.
            context.CameraOffScreenWindow.RenderMode = RenderMode.Panoramic;

            if (context.WriteMetadata)
            {
                // Video formats get a single metadata file; the others get per-frame entries.
                bool createSingleMetaData = (context.ConversionMethod == "AVI" || context.ConversionMethod == "FLV" || context.ConversionMethod == "MP4") ? true : false;

                SaveMetaData(context, filename, frameSet.ToArray(), createSingleMetaData);
            }

            // Camera windows of all camera servers, ordered by drawing order, give the stream
            // order used for normal rendering.
            var cameraWindows = recording.RecordingInfo.CameraServerConfiguration.CameraServerCollection.SelectMany(cs => cs.CameraWindowConfig.CameraWindowCollection).ToList();
            var streamIndices = cameraWindows.OrderBy(cw => cw.DrawingOrder).Select(cw => cw.StreamIndex).ToList();

            for (int f = 0; f < frameSet.Count; f++)
            {
                if (context.CancellationPending)
                {
                    context.ReportProgress(0);
                    return;
                }

                frame = frameSet.ElementAt(f);
                ICameraServerConfiguration crsc = frame.Recording.CameraServerConfiguration;

                var images = new List<IFrameImage>();

                currentTimeStamp = frame.Stamp;

                // Only the first frame sets the reference time.
                if (firstTimeStamp == DateTime.MinValue)
                {
                    firstTimeStamp = currentTimeStamp;
                }

                images = ContentsProvider.GetFrameContents((Frame)frame).Images.ToList();
                var distinctDeviceNames = images.Select(x => x.Device).Distinct().ToList();

                // Frames without images produce no output and report no progress.
                if (images.Count != 0)
                {
                    var filteredImages = new List<IFrameImage>(images.Count);

                    foreach (var image in images)
                    {
                        //check 16-bit image and skip
                        if (image.Bitmap.PixelFormat != PixelFormat.Format16bppGrayScale)
                        {
                            // 16-bit grayscale images are dropped; the rest are uploaded as RGB
                            // copies wrapped in InternalFrameImage.
                            filteredImages.Add(new InternalFrameImage()
                            {
                                Bitmap = image.Bitmap.ConvertToRgb(),
                                Device = image.Device,
                                StreamIndex = image.StreamIndex
                            });
                        }
                    }

#pragma warning disable 0219
                    // The global pitch and roll are saved so they can be restored once this frame
                    // has been rendered.
                    var pitch = crsc.GlobalPitch.GetValueOrDefault();
                    var roll = crsc.GlobalRoll.GetValueOrDefault();

                    // Motion compensation adds the frame's pitch and subtracts its roll from the
                    // global values; e.g. global pitch 1 and frame pitch 2.5 render with 3.5.
                    if (context.MotionCompensatedOutput)
                    {

                        crsc.GlobalPitch = pitch + Convert.ToDecimal(frame.Pitch);
                        crsc.GlobalRoll = roll - Convert.ToDecimal(frame.Roll);
                    }

                    // The configuration is set again when it differs, and always with motion
                    // compensation, because the changed values sit in the same configuration
                    // object.
                    if (!context.CameraOffScreenWindow.CameraServerConfiguration.Equals(crsc) || context.MotionCompensatedOutput)
                    {
                        context.CameraOffScreenWindow.CameraServerConfiguration = crsc;
                    }

                    context.CameraOffScreenWindow.UploadImages(filteredImages, true);

                    Bitmap img = null;
                    if (context.Multiblend)
                    {
                        foreach (IFrameImage image in filteredImages)
                        {
                            // The stream-to-file map grows with each new stream index and is kept
                            // for all later frames, so each stream seen so far gets a TIFF
                            // rendered.
                            if (streamIndexToTiffMapping.ContainsKey(image.StreamIndex) == false)
                            {
                                var filePath = Path.Combine(Path.GetTempPath(), "image" + image.StreamIndex + ".tiff");
                                streamIndexToTiffMapping.Add(image.StreamIndex, filePath);
                            }
                        }

                        foreach (var streamIndex in streamIndexToTiffMapping.Keys)
                        {

                            // Each stream is rendered on its own with alpha as input for blending.
                            var tiff = context.CameraOffScreenWindow.ScreenShotAlpha(streamIndex);
                            tiff.Save(streamIndexToTiffMapping[streamIndex], ImageFormat.Tiff);
                            tiff.Dispose();
                        }

                        // Blending needs at least two inputs; with fewer, a 1×1 placeholder is
                        // used and the frame produces no output.
                        if (streamIndexToTiffMapping.Count > 1)
                        {
                            multiblendInfo.Arguments = String.Format(_multiblendArguments, "\"" + multiblendResult + "\"", string.Join(" ", streamIndexToTiffMapping.Values.Select(x => "\"" + x + "\"").ToArray()));

                            // The old result is removed first, so a failed run leaves no file and
                            // the size check below falls back to the placeholder.
                            File.Delete(multiblendResult);
                            multiblendProcess.Start();
                            multiblendProcess.WaitForExit();

                            // need to check result size on exit.
                            FileInfo resultFileInfo = new FileInfo(_multiblendResult);
                            if (resultFileInfo.Exists && resultFileInfo.Length > 0)
                            {
                                img = (Bitmap)Image.FromFile(multiblendResult);
                            }
                            else
                            {
                                img = new Bitmap(1, 1);
                            }
                        }
                        else
                        {
                            img = new Bitmap(1, 1);
                        }
                    }
                    else
                    {
                        // Render order keeps the drawing order but is limited to streams that have
                        // images in this frame.
                        var uploadedStreamIndices = images.Select(x => x.StreamIndex);
                        context.CameraOffScreenWindow.RenderStrategy.RenderOrder = streamIndices.Where(x => uploadedStreamIndices.Contains(x)).ToList();

                        img = context.CameraOffScreenWindow.ScreenShot();
                    }

                    // Restores the configuration after rendering so compensation does not add up
                    // across frames.
                    if (context.MotionCompensatedOutput)
                    {
                        crsc.GlobalPitch = pitch;
                        crsc.GlobalRoll = roll;
                    }

                    // A 1×1 image is the placeholder for a failed or skipped blend, so nothing is
                    // saved for it.
                    if (img.Size.Width * img.Size.Height > 1)
                    {
                        if (context.BrightenValue != 0)
                        {
                            // Normalize may return the same bitmap; the old one is disposed only
                            // when a new one came back.
                            var normalized = img.Normalize(context.BrightenValue, true);
                            if (!ReferenceEquals(normalized, img))
                            {
                                img.Dispose();
                            }
                            img = normalized;
                        }

                        if (context.ConversionMethod == "JPEG" || context.ConversionMethod == "HRS")
                        {
                            // HRS panoramas are always encoded at quality 100; JPEG takes the
                            // percentage from Quality, e.g. "90%" gives 90.
                            uint Q = 100;
                            if (context.ConversionMethod == "JPEG")
                            {
                                var qual = context.Quality.Substring(0, context.Quality.LastIndexOf('%'));
                                Q = Convert.ToUInt32(qual);
                            }

                            var encoderInfo = GetEncoderInfo("image/jpeg");
                            var myEncoder = Encoder.Quality;
                            var encParameter = new EncoderParameter(myEncoder, Q);
                            var encParameters = new EncoderParameters(1);
                            encParameters.Param[0] = encParameter;

                            if (context.ConversionMethod == "JPEG")
                            {
                                // Files are named by the frame's index in the possibly sampled
                                // set, e.g. "12.jpeg".
                                var resultPath = Path.Combine(filename, f + ".jpeg");

                                if (context.WriteMetadata)
                                {
                                    // With motion compensation, roll and pitch are set to zero
                                    // before the frame is passed to the metadata creator and the
                                    // Exif writer below.
                                    Frame exifFrame = frame as Frame;

                                    if (context.MotionCompensatedOutput)
                                    {
                                        // Reset frame orientation values to zero.
                                        exifFrame.Roll = 0.0d;
                                        exifFrame.Pitch = 0.0d;
                                    }

                                    // Registers the frame and its JPEG path with the metadata
                                    // creator, which finalize later turns into frames.xml.
                                    creator.newFrame(frame);
                                    creator.addImage(new FileInfo(resultPath), 1);
                                }

                                // The frame's time and GPS data are stored as Exif in the JPEG.
                                Exif.SetDateTime(img, frame);
                                Exif.SetGps(img, frame);
                                Exif.Save(img, resultPath, encoderInfo, encParameters);
                            }
                            else
                            {
                                // Capacity is only an initial size estimate; the stream grows as
                                // needed.
                                using (MemoryStream imgStream = new MemoryStream((img.Height * img.Width * Image.GetPixelFormatSize(img.PixelFormat)))) {
                                    img.Save(imgStream, encoderInfo, encParameters);

                                    // save jpeg as video message
                                    IVideoCodec codec = factory.GetVideoCodec(VideoCodecType.MJPEG, PixelFormatType.RGBA, (uint)img.Width, (uint)img.Height, (uint)img.Width, (uint)img.Height);
                                    // The encoded JPEG is wrapped as an MJPEG video under source
                                    // "cam1", written with an nmea message carrying the same GPS
                                    // and UTC coordinates.
                                    IVideo video = factory.GetVideo("cam1", imgStream.ToArray(), fps, true, codec);
                                    var message_nmea = factory.GetMessage("nmea");
                                    var message = factory.GetMessage("cam1");
                                    var gpsCoordinate = new GeoGraphicCoordinateSimple(true, frame.Stamp, frame.Latitude, frame.Longitude, frame.Altitude, frame.Roll, frame.Pitch, frame.Heading);
                                    var utcCoordinate = factory.GetUTCTimeCoordinate(frame.Stamp);
                                    message.Coordinates.Add(gpsCoordinate);
                                    message.Coordinates.Add(utcCoordinate);
                                    message.Data.Add(video);
                                    message_nmea.Coordinates.Add(gpsCoordinate);
                                    message_nmea.Coordinates.Add(utcCoordinate);
                                    recordingWriter.Write("nmea", message_nmea);
                                    recordingWriter.Write("cam1", message);
                                }
                            }
                        }
                        else if (context.ConversionMethod == "PNG" || context.ConversionMethod == "BMP")
                        {
                            // PNG and BMP files are named "equi_<index>" with the lower-cased
                            // format as extension.
                            img.Save(string.Concat(filename, "\\equi_", f, ".", context.ConversionMethod.ToLower()));
                        }
                        else if (context.ConversionMethod == "AVI" || context.ConversionMethod == "FLV" || context.ConversionMethod == "MP4")
                        {
                            // The video is opened on the first saved frame, with the context image
                            // size and an extension taken from the target name when it has one.
                            if (!bAVIOpen)
                            {
                                var extension = "." + context.ConversionMethod.ToLower();
                                var dot = filename.LastIndexOf('.');
                                if (dot > 0)
                                {
                                    extension = filename.Substring(dot);
                                    filename = filename.Substring(0, filename.LastIndexOf('.'));
                                }

                                int bitRate = 1000000;
                                // Quality like "2000 kbit" gives 2,000,000 bit/s; without a space
                                // the default 1,000,000 stays.
                                if (context.Quality.LastIndexOf(' ') > 0)
                                {
                                    bitRate = 1000 * Convert.ToInt32(context.Quality.Substring(0, context.Quality.LastIndexOf(' ')));
                                }
                                int aviFps = context.FPS;

                                Avi.Open(filename + extension, context.ImageSize.Width, context.ImageSize.Height, aviFps, VideoCodec.MPEG4, bitRate);

                                bAVIOpen = Avi.IsOpen;
                            }

                            try
                            {
                                // A frame that fails to write is logged and the export goes on
                                // with the next one.
                                Avi.WriteVideoFrame(img, currentTimeStamp - firstTimeStamp);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("saveAsAvi: exception while writing frame (" + ex.ToString() + ")");
                            }
                        }
                    }

                    img.Dispose();

                    foreach (IFrameImage image in images)
                    {
                        image.Dispose();
                    }

                    var currentProgress = 100 * f / frameSet.Count;
                    context.ReportProgress(currentProgress);
                }
            }

            //  Export separate xml-files.
            if (context.ConversionMethod.Equals("jpeg", StringComparison.OrdinalIgnoreCase))
            {
                if (context.WriteMetadata)
                {
                    // After the loop the collected metadata is saved as frames.xml in the output
                    // folder.
                    var framesDataSet = context.Creator.finalize();

                    FramesWriter.SaveFrames(framesDataSet, Path.Combine(filename, "frames.xml"));

                    try
                    {
                        var crsc = recording.RecordingInfo.CameraServerConfiguration;
                        // A fresh equirectangular setup with the recording's camera height is
                        // saved next to the JPEGs; any failure here is ignored.
                        var equirectangularConfiguration = CameraServerConfigurationFactory.CreateEquirectangularCameraServerConfiguration();

                        equirectangularConfiguration.CameraHeight = crsc.CameraHeight;

                        CameraServerConfiguration.Save(equirectangularConfiguration, filename, "setup.hsf");
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Only an opened video is closed, but the writer is disposed in both cases.
            if (bAVIOpen)
            {
                Avi.Close();
            }

            Avi.Dispose();


            //  Generating HRS file.
            if (context.ConversionMethod == "HRS")
            {
                // The recording's setup is stored inside the HRS recording folder before the
                // writer is disposed.
                var crsc = (CameraServerConfiguration)recording.RecordingInfo.CameraServerConfiguration;
                CameraServerConfiguration.Save(crsc, Path.Combine(recordingWriter.ParentDirectory, recordingWriter.RecordingName), "setup.hsf");

                recordingWriter.Dispose();
            }


            context.ReportProgress(100);
        }

        /// <summary>
        /// Resets the first camera window of the first camera server to no mask, blend, crop or
        /// deformation, with mask intensity 1.
        /// </summary>
        private void FixCameraServerConfiguration(CameraServerConfiguration crsc)
        {
            var cw = crsc.CameraServers.First().CameraWindowConfiguration.CameraWindows.First();

            cw.MaskValue = 0;
            cw.MaskIntensity = 1.0d;
            cw.BlendLeft = cw.BlendRight = cw.BlendDown = cw.BlendUp = 0d;
            cw.CropLeft = cw.CropRight = cw.CropDown = cw.CropUp = 0d;
            cw.DeformParameter_A = cw.DeformParameter_B = cw.DeformParameter_C = cw.DeformParameter_D = 0d;
        }



        /// <summary>
        /// Holds a converted Bitmap with its device and stream index so it can be uploaded like a
        /// decoded image; size and pixel format come from the bitmap.
        /// </summary>
        public class InternalFrameImage : IFrameImage, IDisposable
        {
            #region Implementation of IFrameImage

            private bool disposedValue;

            public Bitmap Bitmap { get; set; }

            /// <summary>
            /// Provides no raw pixel pointer, which PtrInitialized also reports as false.
            /// </summary>
            public IntPtr DataPtr
            {
                get { return IntPtr.Zero; }
            }

            public string Device { get; set; }

            public int Height
            {
                get { return Bitmap.Height; }
            }

            public System.Drawing.Imaging.PixelFormat PixelFormat
            {
                get { return Bitmap.PixelFormat; }
            }

            public bool PtrInitialized
            {
                get { return false; }
            }

            public int StreamIndex { get; set; }

            public int Width
            {
                get { return Bitmap.Width; }
            }

            public void Dispose()
            {
                Dispose(true);
            }

            /// <summary>
            /// Disposes the wrapped bitmap only once, and only when called with disposing set.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (!disposedValue)
                {
                    if (disposing)
                    {
                        Bitmap.Dispose();
                    }


                    disposedValue = true;
                }
            }

            #endregion
        }

        /// <summary>
        /// Restarts the stopwatch; calls to this method exist only in DEBUG builds.
        /// </summary>
        [Conditional("DEBUG")]
        private void StartTimer()
        {
            this._sw.Restart();
        }
    }
}
