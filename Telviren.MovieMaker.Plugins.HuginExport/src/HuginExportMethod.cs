/*
 * Stitches each exported frame's camera images into one equirectangular panorama by running Hugin
 * through HuginUtils with a user-chosen Hugin project file. It then writes the results either as a
 * new HRS recording or as still images or a video. Both export methods locate the Hugin
 * installation, optionally sample frames at an interval, and walk the first stream's fragments
 * frame by frame. For each frame they save every stream's images as numbered JPEGs in the stitch
 * folder under the first recording's path, stitch them, and hand the stitched picture to the
 * chosen writer. The fields _huginDir, _recDir and _imCount are reset at the start of each export
 * and read by its frame loop, so two exports running at once on one instance would share them.
 */
namespace Telviren.MovieMaker.Plugins.HuginExport
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Telviren.Interfaces;
    using Telviren.MovieMaker.Core;
    using Telviren.MovieMaker.Utils;
    using Telviren.SDK.Data;
    using Telviren.SDK.Data.Entities;
    using Telviren.SDK.Data.FileFormat;
    using Telviren.SDK.Decoding.Interfaces.Media;
    using Telviren.SDK.Interfaces;
    using Telviren.SDK.Math.Camera;
    using Telviren.SDK.Messages;
    

    /// <summary>
    /// Registered with the base under the name "Hugin". The properties below tell the host which
    /// parameters, sizes and formats to offer, and the two export overrides do the stitching.
    /// </summary>
    internal class HuginExportMethod : DefaultExportMethod, IExportMethod
    {
        /// <summary>
        /// Hugin installation folder looked up at the start of each export; a null result ends the
        /// export before any image is saved or stitched.
        /// </summary>
        private string _huginDir;
        /// <summary>
        /// Path of the first recording only; its stitch subfolder receives the per-frame input
        /// JPEGs for every recording and, for HRS and video, the stitched output.
        /// </summary>
        private string _recDir;
        /// <summary>
        /// Running count of stitched stills, reset to 0 per export and post-incremented per still,
        /// so the first still is passed 0.
        /// </summary>
        private int _imCount;
        public override List<IExportMethodParameterDescriptor> Parameters
        {
            get
            {
                // A new list is built on every read. The descriptor name is the key both export
                // methods use to read the project path from context.Parameters, so renaming it
                // here alone breaks that lookup.
                var parameters = new List<IExportMethodParameterDescriptor>();
                parameters.Add(
                    new ExportMethodParameterDescriptor(
                        "Hugin Project file",
                        ExportMethodParameterType.File));
                return parameters;
            }
        }

        public override bool AllowsHeightEditing
        {
            get { return true; }
        }

        public override bool AllowsWidthEditing
        {
            get { return true; }
        }

        public override int? DefaultHeight
        {
            get { return 2048; }
        }

        /// <summary>
        /// Together with the default height this gives the 2:1 ratio of an equirectangular image
        /// spanning 360 by 180 degrees.
        /// </summary>
        public override int? DefaultWidth
        {
            get { return 4096; }
        }

        public override bool AllowExportAsEquiRectangular
        {
            get { return true; }
        }

        public override bool MustBeEquiRectangular
        {
            get { return true; }
        }

        /// <summary>
        /// The same five types are returned whatever equirectangular is.
        /// </summary>
        public override string[] GetExportTypes(bool equirectangular)
        {
            return new[] { "JPEG", "PNG", "BMP" ,"MP4", "HRS" };
        }

        public override string DefaultExportType
        {
            get { return "JPEG"; }
        }

        public override string DefaultExportQuality
        {
            get { return "100%"; }
        }

        /// <summary>
        /// One provider instance serves every GetImages call made by this export method.
        /// </summary>
        private FrameContentsProvider _contentsProvider = new FrameContentsProvider();

        public HuginExportMethod() : base("Hugin")
        {
        }

        public override void ExportAsHRS(IExportMethodContext context)
        {
            // With no recordings there is no path for the stitch folder, so the method returns
            // without reporting any progress.
            if (context.Recordings.Count == 0)
            {
                return;
            }

            var outFile = context.FileName;
            // The cast assumes the host stored the project path as a string under the descriptor's
            // name.
            var huginFile = (string)context.Parameters["Hugin Project file"];

            _huginDir = HuginUtils.whereIsHuginInstalled();
            if(_huginDir == null)
            {
                return;

            }

            _imCount = 0;

            _recDir = context.Recordings.ElementAt(0).RecordingInfo.Path;
        
            IEnumerable<Frame> frames = null;
            if (context.ExportWithInterval)
            {
                // The frames are sampled from the recording currently selected by the export
                // worker. This selection happens before the frame loop updates RecordingIndex.
                // They are sampled once, as the frame loop looks them up for every frame.
                frames = context.Recordings[context.ExportWorker.RecordingIndex].Frames.Sample(context.Interval).ToList();
            }

            // Fragments come from the first stream only. Their In and Out indices are global frame
            // indices across all recordings, which the frame loop maps back to one recording.
            var fragments = context.Streams[0].GetFragments();
            var nrProcessedFrames = 0;
            int totalNrFramesToConvert = 0;
            if (context.ExportWithInterval)
            {
                // With an interval the progress denominator is the number of sampled frames, not
                // the fragment lengths.
                totalNrFramesToConvert = frames.Count();
            }
            else
            {
                totalNrFramesToConvert = getTotalNrFramesToConvert(fragments);
            }

            for (var f = 0; f < fragments.Count; f++)
            {
                int framesCounter = 0;
                if (context.ExportWithInterval)
                {
                    // A negative result means no sampled frame lies in this fragment, so it is
                    // skipped before metadata is saved or a writer is opened.
                    framesCounter = findFirstIndexInFragment(context, fragments[f], frames);
                    if(framesCounter < 0)
                    {
                        continue;
                    }
                }
                var from = fragments[f].In.Index;
                var to = fragments[f].Out.Index;

                // The writer is created lazily on the first frame whose stitch succeeds, so a
                // fragment whose stitches all fail leaves no recording behind.
                var isRecordingHRSOpen = false;
                RecordingWriter rw = null;

                if (context.WriteMetadata)
                { 
                    // Metadata covers the whole fragment range and is always saved as a non-video
                    // export here.
                    SaveMetaData(context, outFile, from, to, false);
                }
                for (var i = from; i <= to; i++)
                {
                    // The method's own Cancel flag is checked alongside the context flag; either
                    // one reports 0 and leaves at once.
                    if (context.CancellationPending || Cancel)
                    {
                        context.ReportProgress(0);
                        return;
                    }

                    context.ExportWorker.RecordingIndex = getRecordingIndex(i, context.Recordings);
                    var frameIndex = i; 
                    // Subtracting the frame counts of earlier recordings turns the global index
                    // into one local to the selected recording. For example, with recordings of
                    // 100 and 50 frames and i = 120 in the second one (index 1), frameIndex
                    // becomes 120 − 100 = 20.
                    for(int r=0; r< context.ExportWorker.RecordingIndex; r++)
                    {
                        frameIndex -= context.Recordings[r].Frames.Count;
                    }
                    // With an interval only the sampled frames are stitched.
                    if (context.ExportWithInterval && !frames.Contains(context.Recordings[context.ExportWorker.RecordingIndex].Frames[frameIndex]))
                    {
                        continue;
                    }
                    // Images are gathered stream by stream, so their order decides which one
                    // becomes image1.jpg, image2.jpg and so on.
                    List<IFrameImage> images = new List<SDK.Interfaces.IFrameImage>();
                    for (int s = 0; s < context.Streams.Count; s++)
                    {
                        images.AddRange(context.Streams[s].GetImages(_contentsProvider, context.Recordings, i));                 
                    }

                    // Read from the clock once per frame and used for both the UTC and PTS
                    // coordinates of that frame's message.
                    DateTime timestamp = System.DateTime.Now;
                    ImageCodecInfo encoder = ExportMethodBase.GetEncoderInfo("image/jpeg");
                    System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.Quality;
                    // Quality 100 is the highest JPEG quality setting, applied to every
                    // intermediate stitch input.
                    EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, 100L);
                    EncoderParameters myEncoderParameters = new EncoderParameters(1);
                    myEncoderParameters.Param[0] = myEncoderParameter;
                    
                    for (int fCounter = 0; fCounter < images.Count; ++fCounter)
                    {
                        Bitmap bm = images.ElementAt(fCounter).Bitmap;
                        // The fixed names are overwritten on every frame, so each stitch reads
                        // only the current frame's images.
                        bm.Save(Path.Combine(_recDir, "stitch", "image" + (fCounter + 1) + ".jpg"), encoder , myEncoderParameters);
                    }

                    // Returns the stitched file's path. The existence check below skips the frame
                    // when no file was produced, while the frame still counts toward progress.
                    string stitchPreview = HuginUtils.createStitchBasedOnHugin(_huginDir, _recDir + "\\stitch", huginFile, context.ImageSize);
                    if (File.Exists(stitchPreview))
                    {
                        Bitmap stitchbmp = new Bitmap(stitchPreview);
                        var message = new Message();

                        var rect = new Rectangle(0, 0, stitchbmp.Width, stitchbmp.Height);
                        var bmpData = stitchbmp.LockBits(
                        rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, stitchbmp.PixelFormat);

                        IntPtr ptr = bmpData.Scan0;
                        // Stride may be negative for bottom-up bitmaps, hence Math.Abs. A 4096 by
                        // 2048 image at 24 bits per pixel has a stride of 4096 × 3 = 12288, giving
                        // 12288 × 2048 = 25,165,824 bytes.
                        int bytes = Math.Abs(bmpData.Stride) * (stitchbmp.Height);
                        byte[] imageData = new byte[bytes];
                        // The pixels are copied out before the message is built, so the bits can
                        // be unlocked after the write without the message depending on them.
                        Marshal.Copy(ptr, imageData, 0, bytes);

                        var messageFactory = new MessageFactory();

                        if (!isRecordingHRSOpen)
                        {
                            rw = new RecordingWriter(context.FileName);
                            isRecordingHRSOpen = true;
                        }

                        // A time base of 1/8; the timestamp advance below derives (1000 / 8) × 1 =
                        // 125 ms from it.
                        var timeBase = messageFactory.GetRational(1, 8); //hard-code
                        var videoCodec = messageFactory.GetVideoCodec(
                                    VideoCodecType.ImageBGR,
                                    PixelFormatType.Bgr24,
                                    (uint)(stitchbmp.Width), (uint)(stitchbmp.Height),
                                    (uint)(stitchbmp.Width),(uint)(stitchbmp.Height));

                        // The channel name given to the video must match the one passed to
                        // rw.Write below.
                        var video = messageFactory.GetVideo("cam1", imageData, timeBase, false, videoCodec);

                        var frameMessage = messageFactory.GetMessage();

                        var uTCTimeCoordinate = messageFactory.GetUTCTimeCoordinate(timestamp); //hard-code

                        var ptsTimeCoordinate = messageFactory.GetPtsTimeCoordinate(false, (ulong)timestamp.Ticks); //hard-code

                        // The time coordinates are attached both to the video data and to the
                        // message that carries it.
                        frameMessage.Data.Add(video);
                        messageFactory.AddCoordinateToData(video, uTCTimeCoordinate);
                        messageFactory.AddCoordinateToData(video, ptsTimeCoordinate);

                        frameMessage.Coordinates.Add(uTCTimeCoordinate);
                        frameMessage.Coordinates.Add(ptsTimeCoordinate);

                        rw.Write("cam1", frameMessage);
                        timestamp =timestamp.AddMilliseconds((1000 / timeBase.Denominator) * timeBase.Numerator); //hard-code 
                        stitchbmp.UnlockBits(bmpData);
                        stitchbmp.Dispose();
                    }
                        
                    // Integer division: 3 of 8 frames gives 37. Only values under 100 are reported
                    // inside the loop, so 100 is reported once, after all fragments.
                    var progress = (100 * (++nrProcessedFrames) / totalNrFramesToConvert);
                    if (progress < 100)
                    {
                        context.ReportProgress(progress);
                    }
                }
                
                if (rw != null)
                {
                    // Saved once per fragment as setup.hsf into the recording's own folder, built
                    // from ParentDirectory and RecordingName.
                    Telviren.SDK.Data.Types.CameraServerConfiguration.Save(CameraServerConfigurationFactory.CreateEquirectangularCameraServerConfiguration(), Path.Combine(rw.ParentDirectory, rw.RecordingName), "setup.hsf");
                }

                // rw is non-null exactly when this flag is set, so the writer is disposed at the
                // end of each fragment that wrote a frame.
                if(isRecordingHRSOpen)
                {
                    rw.Dispose();
                    isRecordingHRSOpen = false;
                }

            }
            context.ReportProgress(100);
        }
        
        /// <summary>
        /// Produces stills or one video per fragment from the stitched frames, chosen by
        /// context.ConversionMethod.
        /// </summary>
        public override void ExportFramesAsEquiRectangular(IExportMethodContext context)
        {
            if (context.Recordings.Count == 0)
            {
                return;
            } 

            var filename = context.FileName;
            var huginFile = (string)context.Parameters["Hugin Project file"];

            _huginDir = HuginUtils.whereIsHuginInstalled();
            if (_huginDir == null)
            {
                return;

            }

            _imCount = 0;

            _recDir = context.Recordings.ElementAt(0).RecordingInfo.Path;

            IEnumerable<Frame> frames = null;
            if (context.ExportWithInterval)
            {
                // Sampled once, as the frame loop looks them up for every frame.
                frames = context.Recordings[context.ExportWorker.RecordingIndex].Frames.Sample(context.Interval).ToList();
            }

            var fragments = context.Streams[0].GetFragments();
            var nrProcessedFrames = 0;
            int totalNrFramesToConvert = 0;
            if (context.ExportWithInterval)
            {
                totalNrFramesToConvert = frames.Count();
            }
            else
            {
                totalNrFramesToConvert = getTotalNrFramesToConvert(fragments);
            }
            
            for (var f = 0; f < fragments.Count; f++)
            {
                int framesCounter = 0;
                if (context.ExportWithInterval)
                {
                    framesCounter = findFirstIndexInFragment(context, fragments[f], frames);
                    if (framesCounter < 0)
                    {
                        continue;
                    }
                }
                var from = fragments[f].In.Index;
                var to = fragments[f].Out.Index;

                var videoOpen = false;
                Telviren.SDK.Encoding.VideoWriter writer = null;

                if (context.WriteMetadata)
                { 
                    var conversionMethod = context.ConversionMethod;
                    // Only AVI, FLV and MP4 count as video for the metadata; every other method,
                    // stills included, is saved as non-video.
                    var isVideo = conversionMethod == "AVI" || conversionMethod == "FLV" || conversionMethod == "MP4";
                    if (context.ExportWithInterval)
                    {
                        // With an interval the metadata lists the sampled frames rather than the
                        // whole fragment range.
                        SaveMetaData(context, context.FileName, frames, isVideo);
                    }
                    else
                    {
                        SaveMetaData(context, context.FileName, from, to, isVideo);
                    }
                }
                for (var i = from; i <= to; i++)
                {
                    if (context.CancellationPending)
                    {
                        context.ReportProgress(0);
                        return;
                    }

                    // With an interval only the sampled frames are stitched.
                    if (context.ExportWithInterval && !frames.Contains(context.Recordings[context.ExportWorker.RecordingIndex].Frames[i]))
                    {
                        continue;
                    }

                    List<IFrameImage> images = new List<SDK.Interfaces.IFrameImage>();
                    for (int s = 0; s < context.Streams.Count; s++)
                    {
                        images.AddRange( context.Streams[s].GetImages(_contentsProvider, context.Recordings, i));                 
                    }

                    ImageCodecInfo encoder = ExportMethodBase.GetEncoderInfo("image/jpeg");
                    System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.Quality;

                    EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, 100L);
                    EncoderParameters myEncoderParameters = new EncoderParameters(1);
                    myEncoderParameters.Param[0] = myEncoderParameter;
                    // Extract frameImage from IStream and save it to a .jpg file for stitching
                    for (int fCounter = 0; fCounter < images.Count; ++fCounter)
                    {
                        Bitmap bm = images.ElementAt(fCounter).Bitmap;
                        bm.Save(Path.Combine(_recDir, "stitch", "image" + (fCounter + 1) + ".jpg"), encoder , myEncoderParameters);
                    }

                    if (context.ConversionMethod == "JPEG" || context.ConversionMethod == "PNG" || context.ConversionMethod == "BMP")
                    {
                        // HuginUtils writes the still itself from filename, the running _imCount
                        // and the format name. No existence check follows, and this branch never
                        // opens the video writer.
                        HuginUtils.createStitchBasedOnHugin(_huginDir, filename, huginFile, _imCount++, context.ConversionMethod, context.ImageSize);

                    }
                    else if (context.ConversionMethod == "AVI" || context.ConversionMethod == "FLV" || context.ConversionMethod == "MP4")
                    {                       
                        // For video the stitch goes to the stitch folder and is read back as a
                        // bitmap before being encoded.
                        var stitchPath = HuginUtils.createStitchBasedOnHugin(_huginDir, _recDir + "\\stitch", huginFile, context.ImageSize);

                        if (!File.Exists(stitchPath))
                        {
                            // A failed stitch skips the frame entirely: it adds no progress and
                            // does not advance framesCounter.
                            continue;
                        }   
                        Bitmap image = new Bitmap(stitchPath);

                        if (!videoOpen)
                        {
                            // Open video file for writing.
                            writer = new Telviren.SDK.Encoding.VideoWriter();
                            
                            //Get file format from file name
                            string ext = "." + context.ConversionMethod.ToLower();
                            // An extension on filename wins over the conversion method; with no
                            // dot after position 0, "MP4" gives ".mp4".
                            int p = filename.LastIndexOf('.');
                            if (p > 0)
                            {
                                ext = filename.Substring(p);
                                // For example "out.mp4" with a fragment from 10 to 20 opens
                                // "out_10-20.mp4".
                                filename = filename.Substring(0, filename.LastIndexOf('.'));
                            }

                            int bitRate = 1000000; // bits per second
                            // Quality is expected to be a number followed by a space and a unit.
                            // The number is read as kilobits, so "500 kbps" gives 500000 bps. A
                            // value with no space keeps the default bit rate.
                            var spaceIndex = context.Quality.LastIndexOf(" ");
                            if (spaceIndex > 0)
                            {
                                var onlyNumbers = context.Quality.Substring(0, spaceIndex);
                                // A leading part that is not an integer makes Convert.ToInt32
                                // throw a FormatException.
                                bitRate = 1000 * System.Convert.ToInt32(onlyNumbers);
                            }
                                
                            // Set frame rate (or framer per second).
                            int frameRate = context.FPS;

                            // Open a video file
                            writer.Open(String.Format("{0}_{1}-{2}{3}", filename, from, to, ext), image.Width, image.Height,
                                frameRate, Telviren.SDK.Encoding.VideoCodec.MPEG4, bitRate);

                            // Check encoder state if it is opened correctly or not.
                            videoOpen = writer.IsOpen;
                        }
                        System.Threading.Thread.Sleep(100);
                        writer.WriteVideoFrame(image);

                        image.Dispose();

                    }
                    // Reported on every frame here, unlike the HRS export, which holds back 100
                    // until the end.
                    var progress = (100 * (++nrProcessedFrames) / totalNrFramesToConvert);
                    context.ReportProgress(progress);

                    //we did our job, exit
                    if(context.ExportWithInterval)
                    {
                        framesCounter++;
                        // framesCounter started at the index findFirstIndexInFragment returned.
                        // With 10 sampled frames and a start index of 3, the fragment loop ends
                        // after 7 processed frames.
                        if (framesCounter >= frames.Count())
                        {
                            break;
                        }
                    }
                }

                if (videoOpen)
                {
                    // Close and free memory of writer.
                    writer.Close();
                    // Each fragment gets its own video file, named with its range, which is closed
                    // here before the next fragment opens a new writer.
                    writer.Dispose();
                }
            }
            // Sent after all fragments, including any that were skipped.
            context.ReportProgress(100);
        }
    }
}
