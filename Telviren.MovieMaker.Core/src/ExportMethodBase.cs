/*
 * Shared base for export methods that write the frames of one or more recordings out as image
 * files, raw codec payloads, video frames or CSV metadata. Subclasses implement the four abstract
 * export entry points and may override the virtual capability properties. The protected save
 * helpers all read the current recording through context.ExportWorker.RecordingIndex, so a caller
 * sets that index before passing in a frame index local to that recording. Frame images are
 * decoded by the shared ContentsProvider, which takes its decoding options from
 * InitializeContentsProvider and is released when the export method is disposed. When
 * context.WriteMetadata is set, the TIFF, JPEG and raw writers also register each written file
 * with context.Creator, and the two SaveMetaData overloads write per-frame position and attitude
 * rows to a CSV file in a metadata subfolder.
 */
using CsvHelper;
using CsvHelper.Configuration;
using Telviren.Interfaces;
using Telviren.MovieMaker.Utils;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Data.FileFormat.FramesImageDirectory;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Encoding;
using Telviren.SDK.GIS;
using Telviren.SDK.Imaging;
using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.ProtocolBuffers.Data;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Drawing.Imaging;

namespace Telviren.MovieMaker.Core
{
    /// <summary>
    /// Disposing an instance releases the ContentsProvider that every image-decoding helper below
    /// reads through.
    /// </summary>
    public abstract class ExportMethodBase : IExportMethod, IDisposable
    {
        /// <summary>
        /// Guards Dispose(bool), so repeated Dispose calls release the ContentsProvider at most
        /// once.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// The capability flags default to permitting everything; subclasses override them to
        /// narrow what callers may ask of this export method.
        /// </summary>
        public virtual bool AllowExportAsEquiRectangular { get { return true; } }

        public virtual bool AllowsHeightEditing { get { return true; } }

        public virtual bool AllowsWidthEditing { get { return true; } }

        public virtual bool AllowWithInterval { get { return true; } }

        public bool Cancel { get; set; }

        /// <summary>
        /// The quality is a plain string. The default type "JPEG" is one of the names
        /// GetExportTypes returns.
        /// </summary>
        public virtual string DefaultExportQuality { get { return "100%"; } }

        public virtual string DefaultExportType { get { return "JPEG"; } }

        /// <summary>
        /// The size defaults are nullable, so a subclass can return null to give no preset; the
        /// base presets 1920 by 1080.
        /// </summary>
        public virtual int? DefaultHeight { get { return 1080; } }

        public virtual int? DefaultWidth { get { return 1920; } }

        public virtual bool DefaultUtmExport { get { return false; } }

        /// <summary>
        /// Each abstract export receives the whole context. The helpers below assume the
        /// implementation has already set context.ExportWorker.RecordingIndex before calling them.
        /// </summary>
        public abstract void ExportAsHRS(IExportMethodContext context);

        public abstract void ExportFrames(IExportMethodContext context);

        public abstract void ExportFramesXml(IExportMethodContext context, int i);

        public abstract void ExportFramesAsEquiRectangular(IExportMethodContext context);

        /// <summary>
        /// A single decoder instance serves every save made by this export method. Its decoding
        /// options come from InitializeContentsProvider, and Dispose(bool) releases it.
        /// </summary>
        protected Telviren.SDK.Data.FrameContentsProvider ContentsProvider = new Telviren.SDK.Data.FrameContentsProvider();

        public virtual bool Multiblend { get { return false; } }

        public virtual bool MustBeEquiRectangular { get { return false; } }

        public string Name { get; set; }

        /// <summary>
        /// Builds a new empty list on every get, so anything added to a returned list is not seen
        /// by later reads.
        /// </summary>
        public virtual List<IExportMethodParameterDescriptor> Parameters { get { return new List<IExportMethodParameterDescriptor>(); } }

        protected ExportMethodBase(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Routes to the virtual Dispose(bool), so subclasses can release their own resources in
        /// the same call.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The save helpers decode through ContentsProvider, so the options set here apply to every
        /// frame they read afterwards.
        /// </summary>
        public virtual void InitializeContentsProvider(IDecodingOptions decodingOptions)
        {
            ContentsProvider.ImageOptions.Decoding = decodingOptions;
        }

        /// <summary>
        /// Returns the same list whatever equirectangular is; subclasses override this to offer a
        /// different set per mode. saveAsImage compares its format argument against names such as
        /// "BMP" and "PNG".
        /// </summary>
        public virtual string[] GetExportTypes(bool equirectangular)
        {
            return new string[] { "TIFF", "JPEG", "BMP", "PNG", "RAW", "MP4", "HRS" };
        }

        /// <summary>
        /// Maps a global frame index, counted across all recordings in order, to the recording that
        /// holds it by summing frame counts until the running total passes the index. Example: with
        /// recordings of 10 and 5 frames, index 9 gives 0 (10 &gt; 9), index 10 gives 1 (15 &gt;
        /// 10), and index 15 or higher gives -1.
        /// </summary>
        public int getRecordingIndex(IExportMethodContext context, int frameIndex)
        {
            int frameNo = 0;
            for (int i = 0; i < context.Recordings.Count; i++)
            {
                frameNo += context.Recordings[i].Frames.Count;
                if (frameNo > frameIndex)
                    return i;
            }
            // An empty recording list also ends here.
            return -1;//frame not found
        }

        /// <summary>
        /// Searches the recordings in order and returns the position of the first frame with the
        /// same Id inside the recording where it is found, not a global index; returns -1 when no
        /// recording holds it.
        /// </summary>
        protected static int findMatchingIndexInRecording(IExportMethodContext context, Telviren.SDK.Data.Entities.Frame frame)
        {
            for (int rec = 0; rec < context.Recordings.Count; rec++)
            {
                // ToList copies each recording's frame sequence so that it can be indexed.
                List<Telviren.SDK.Data.Entities.Frame> frames = context.Recordings[rec].Frames.ToList();
                for (int i = 0; i < frames.Count; i++)
                {
                    if (frame.Id == frames[i].Id)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Scans the installed GDI+ encoders for an exact MIME type match such as "image/jpeg" and
        /// returns null when none matches.
        /// </summary>
        protected static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();

            for (int i = 0; i < encoders.Length; i++)
            {
                if (encoders[i].MimeType == mimeType)
                {
                    return encoders[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Protected implementation of Dispose pattern.
        /// </summary>
        /// <param name="disposing">true: safe to free managed resources</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag is set after the check in every case, so later calls do nothing.
            if (!this._disposed)
            {
                if (disposing)
                {
                    this.ContentsProvider.Dispose();
                }
            }
            this._disposed = true;
        }

        /// <summary>
        /// Returns the position, within frames, of the earliest recording frame between the
        /// fragment's In index (inclusive) and Out index (exclusive) whose Id appears in frames, or
        /// -1 when none matches. In and Out index the frame list of the recording at
        /// context.ExportWorker.RecordingIndex. Example: with In 3, Out 6 and frames holding
        /// recording frames 5 and 4 in that order, the result is 1, because frame 4 is checked
        /// before frame 5.
        /// </summary>
        protected int findFirstIndexInFragment(IExportMethodContext context, IStreamFragment fragment, IEnumerable<Telviren.SDK.Data.Entities.Frame> frames)
        {
            int firstIndex = -1;

            int iIn = fragment.In.Index;
            int iOut = fragment.Out.Index;

            List<Telviren.SDK.Data.Entities.Frame> framesList = context.Recordings[context.ExportWorker.RecordingIndex].Frames.ToList();
            List<Telviren.SDK.Data.Entities.Frame> framesListIn = frames.ToList();
            // The outer loop runs in recording order, so the earliest recording frame wins rather
            // than the first entry of frames.
            for (int i = iIn; i < iOut; i++)
            {
                for (int j = 0; j < framesListIn.Count; j++)
                {
                    if (framesList[i].Id == framesListIn[j].Id)
                    {
                        return j;
                    }
                }
            }

            return firstIndex;
        }

        /// <summary>
        /// Performs the same cumulative search as the public getRecordingIndex, but over an
        /// explicit recording list instead of context.Recordings.
        /// </summary>
        protected int getRecordingIndex(int frameIndex, List<Telviren.SDK.Data.Entities.Recording> recordings)
        {
            int frameNo = 0;
            for (int i = 0; i < recordings.Count; i++)
            {
                frameNo += recordings[i].Frames.Count;
                if (frameNo > frameIndex)
                    return i;
            }
            return -1;//frame not found
        }

        /// <summary>
        /// Adds up the inclusive length of each fragment, so In 10 and Out 19 count as 10 frames.
        /// An empty list gives 0.
        /// </summary>
        protected int getTotalNrFramesToConvert(List<IStreamFragment> fragments)
        {
            int total = 0;
            for (int i = 0; i < fragments.Count; i++)
            {
                int iIn = fragments[i].In.Index;
                int iOut = fragments[i].Out.Index;
                total += iOut - iIn + 1;
            }

            return total;
        }

        /// <summary>
        /// Saves every decoded image of the frame whose device equals streamName as BMP or PNG in
        /// choosenFileLocation, then the recording's file name, then streamName. index is a frame
        /// position in the current recording; frameNr is used only in the file name. With any
        /// format other than "BMP" or "PNG", nothing is written, but the images are still decoded
        /// and disposed.
        /// </summary>
        protected virtual void saveAsImage(IExportMethodContext context, int index, int frameNr, string choosenFileLocation, string streamName, List<string> selectedStreams, string format)
        {
            // Path.GetFileName keeps only the last segment of the recording path as the folder
            // name.
            string folder = Path.Combine(choosenFileLocation, Path.GetFileName(context.Recordings[context.ExportWorker.RecordingIndex].RecordingInfo.Path), streamName);
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            // A frame with an empty ImageIndex carries no images, so only the folder gets created.
            if (context.Recordings[context.ExportWorker.RecordingIndex].Frames[index].ImageIndex.Count() > 0)
            {
                // Only the selectedStreams are decoded; the loop below then narrows them further
                // to streamName.
                IEnumerable<IFrameImage> images = ContentsProvider.GetFrameContents(context.Recordings[context.ExportWorker.RecordingIndex].Frames[index], selectedStreams).Images;
                // ladyId counts the matching images in this frame. It numbers them in the file
                // name and, for ladybug devices, in the subfolder name: the first image gets 0,
                // the second 1.
                int ladyId = 0;

                foreach (IFrameImage frameImage in images)
                {
                    if (frameImage.Device == streamName)
                    {
                        bool subFolder = false;
                        System.Drawing.Bitmap bitmap = frameImage.Bitmap;

                        // Device names containing "ladybug" in any letter case are rotated by 90
                        // degrees, and each of their images gets its own numbered subfolder.
                        if (frameImage.Device.ToLower().Contains("ladybug"))
                        {
                            bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            subFolder = true;
                            if (!Directory.Exists(folder + "\\" + ladyId))
                                Directory.CreateDirectory(folder + "\\" + ladyId);
                        }

                        // Normalize returns a bitmap that replaces the reference; the brightness
                        // step is skipped when the value is 0.
                        if (context.BrightenValue != 0)
                            bitmap = BitmapOperations.Normalize(bitmap, context.BrightenValue, false);

                        // Example: frameNr 12, the second matching image, device cam1 and format
                        // PNG give frame_12_1_cam1.png.
                        string filename = "frame_" + frameNr + "_" + ladyId + "_" + frameImage.Device + "." + format.ToLower();
                        if (format == "BMP")
                        {
                            // Path.Combine ignores the empty middle segment, so images from
                            // devices other than ladybug land directly in folder.
                            bitmap.Save(Path.Combine(folder, subFolder ? ladyId.ToString() : "", filename), ImageFormat.Bmp);
                        }
                        else if (format == "PNG")
                        {
                            bitmap.Save(Path.Combine(folder, subFolder ? ladyId.ToString() : "", filename), ImageFormat.Png);
                        }

                        ladyId++;

                        // Disposes the bitmap that was written before moving on to the next image.
                        bitmap.Dispose();

                    }

                    // Every decoded image is disposed, including images of other streams that the
                    // device check skipped.
                    frameImage.Dispose();
                }
            }
        }

        /// <summary>
        /// Saves each matching image as a JPEG at the given quality, with date, time and GPS EXIF
        /// tags taken from the frame, under context.FileName rather than choosenFileLocation.
        /// </summary>
        protected virtual void saveAsJPEG(IExportMethodContext context, int index, int frameNr, string choosenFileLocation, string streamName, uint quality, List<string> selectedStreams)
        {
            FramesDataSetCreator creator = context.Creator;
 
            // The codec and the single-entry Quality parameter are built once per call and reused
            // for every image of the frame.
            ImageCodecInfo jpegCodec = GetEncoderInfo("image/jpeg");
            Encoder qualityEncoder = Encoder.Quality;
            EncoderParameter qualityEncoderParameter = new EncoderParameter(qualityEncoder, quality);
            EncoderParameters encoderParameters = new EncoderParameters(1);
            encoderParameters.Param[0] = qualityEncoderParameter;

            string sourcePath = context.Recordings[context.ExportWorker.RecordingIndex].RecordingInfo.Path;

            string folder = Path.Combine(context.FileName, Path.GetFileName(sourcePath), streamName);
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            if (context.Recordings[context.ExportWorker.RecordingIndex].Frames[index].ImageIndex.Count() > 0)
            {
                var desiredFrame = context.Recordings[context.ExportWorker.RecordingIndex].Frames[index];
                IEnumerable<IFrameImage> images = ContentsProvider.GetFrameContents(desiredFrame, selectedStreams).Images;
                int ladyId = 0;

                foreach (IFrameImage frameImage in images)
                {
                    // Images in 16-bit grayscale are passed over before the device check, so they
                    // get no file and do not advance ladyId.
                    if (frameImage.Bitmap.PixelFormat != PixelFormat.Format16bppGrayScale)
                    {
                        if (frameImage.Device == streamName)
                        {
                            bool subFolder = false;
                            System.Drawing.Bitmap bitmap = frameImage.Bitmap;
                            if (frameImage.Device.ToLower().Contains("ladybug"))
                            {
                                bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                subFolder = true;
                                if (!Directory.Exists(folder + "\\" + ladyId))
                                    Directory.CreateDirectory(folder + "\\" + ladyId);
                            }

                            // Uses the same naming as saveAsImage, with a fixed .jpg extension.
                            string filename = "frame_" + frameNr + "_" + ladyId + "_" + frameImage.Device + ".jpg";
                            string exportFilePath = Path.Combine(folder, subFolder ? ladyId.ToString() : "", filename);

                            if (context.BrightenValue != 0)
                                bitmap = BitmapOperations.Normalize(bitmap, context.BrightenValue, false);

                            // The tags are set on the bitmap after Normalize may have replaced it,
                            // so they reach the bitmap that is actually saved.
                            Exif.SetDateTime(bitmap, desiredFrame);
                            Exif.SetGps(bitmap, desiredFrame);

                            // Writes the file using the codec and quality parameters built at the
                            // top of the method.
                            Exif.Save(bitmap, exportFilePath, jpegCodec, encoderParameters);

                            // With WriteMetadata set, the creator is first told about the frame
                            // and then about the written file with the image's stream index.
                            // newFrame is called again for each matching image of the same frame.
                            if(context.WriteMetadata)
                            {
                                var frame = context.Recordings[context.ExportWorker.RecordingIndex].Frames[index];
                                creator.newFrame(frame);
                                creator.addImage(new FileInfo(exportFilePath), frameImage.StreamIndex);
                            }

                            ladyId++;

                        }
                    }

                    frameImage.Dispose();
                }
            }
        }

        /// <summary>
        /// Copies the stored codec payloads of one stream in a frame to disk without decoding them,
        /// so each file holds exactly the recorded buffer. It takes the frame's first ImageIndex
        /// entry whose File equals streamName and fetches raw data at that entry's Offset through a
        /// reader built for the recording.
        /// </summary>
        protected virtual void saveRaw(IExportMethodContext context, int index, int frameNr, string choosenFileLocation, string streamName, List<string> selectedStreams)
        {

            FramesDataSetCreator creator = context.Creator;

            string sourcePath = context.Recordings[context.ExportWorker.RecordingIndex].RecordingInfo.Path;

            string folder = Path.Combine(context.FileName, Path.GetFileName(sourcePath), streamName);
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            if (context.Recordings[context.ExportWorker.RecordingIndex].Frames[index].ImageIndex.Count() > 0)
            {
                try
                {
                    var reader = RecordingObjectReaderFactory.GetObjectReaderForRecording(context.Recordings[context.ExportWorker.RecordingIndex].RecordingInfo);

                    // ImageIndex entries are matched by File against streamName. When no entry
                    // matches, the method returns after only creating the folder.
                    var query = context.Recordings[context.ExportWorker.RecordingIndex].Frames[index].ImageIndex.Where(x => x.File == streamName);
                    if (query.Count() < 1)
                        return;

                    // Only the first fetched object is used, cast to BaseType; each item in its
                    // Data list becomes one file.
                    var rawFrameData = (BaseType)reader.FetchRaw(streamName, query.First().Offset).First();

                    int ladyId = 0;
                    foreach (var data in rawFrameData.Data)
                    {
                        // The codec properties are stored as protobuf extensions and read with
                        // Extensible.GetValue; the video properties are nested inside the media
                        // properties.
                        var mediaProperties = Extensible.GetValue<MediaCodecProperties>(data.Metadata.Codec.Properties, 200);
                        var videoProperties = Extensible.GetValue<VideoCodecProperties>(mediaProperties, 300);
                        // The extension defaults to the codec id's name. JPEG and TIFF get their
                        // usual extensions, and raw data also carries its pixel format in the
                        // name.
                        string extension = "." + mediaProperties.CodecId.ToString();
                        switch (mediaProperties.CodecId)
                        {
                            case MediaCodecProperties.MediaCodecId.Jpeg:
                                extension = ".jpg";
                                break;
                            case MediaCodecProperties.MediaCodecId.Tiff:
                                extension = ".tif";
                                break;
                            case MediaCodecProperties.MediaCodecId.Raw:
                                extension = "_" + videoProperties.PixelFormat.ToString() + ".raw";
                                break;
                        }

                        string filename = "frame_" + frameNr + "_" + ladyId + "_" + streamName + extension;

                        // Unlike the image writers, this method never uses numbered subfolders;
                        // ladyId only changes the file name.
                        var filePath = Path.Combine(folder, "", filename);
                        using (FileStream writeStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                        {
                            // FileMode.Create overwrites any existing file with the same name.
                            writeStream.Write(data.Buffer, 0, data.Buffer.Length);
                        }

                        if (context.WriteMetadata)
                        {
                            var frame = context.Recordings[context.ExportWorker.RecordingIndex].Frames[index];
                            creator.newFrame(frame);
                            // The stream index is the first entry of StreamIndices, parsed as an
                            // int.
                            creator.addImage(new FileInfo(filePath), int.Parse(data.StreamIndices[0]));
                        }

                        ladyId++;
                    }
                }
                catch
                {

                }
            }
        }
        
        /// <summary>
        /// Saves each matching image as a Zip-compressed TIFF through WPF's TiffBitmapEncoder,
        /// under choosenFileLocation; no brightness change or ladybug rotation is applied here. The
        /// GDI+ bitmap is wrapped as a WPF BitmapSource built from its locked pixel buffer.
        /// </summary>
        protected virtual void saveAsTIFF(IExportMethodContext context, int index, int frameNr, string choosenFileLocation, string streamName, List<string> selectedStreams)
        {
            FramesDataSetCreator creator = context.Creator;

            string folder = Path.Combine(choosenFileLocation, Path.GetFileName(context.Recordings[context.ExportWorker.RecordingIndex].RecordingInfo.Path), streamName);
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            if (context.Recordings[context.ExportWorker.RecordingIndex].Frames[index].ImageIndex.Count() > 0)
            {
                IEnumerable<IFrameImage> images = ContentsProvider.GetFrameContents(context.Recordings[context.ExportWorker.RecordingIndex].Frames[index], selectedStreams).Images;
                int ladyId = 0;

                foreach (IFrameImage frameImage in images)
                {
                    if (frameImage.Device == streamName)
                    {
                        System.Drawing.Bitmap posImage = frameImage.Bitmap;
                        bool converted = false;
                        // Pixel formats that ConvertBmpPixelFormat cannot map come back as
                        // Default. Such bitmaps are cloned to 32bpp ARGB, which maps to Bgra32.
                        if ((System.Windows.Media.PixelFormat)ConvertBmpPixelFormat(posImage.PixelFormat) == System.Windows.Media.PixelFormats.Default)
                        {
                            posImage = posImage.Clone(new Rectangle(0, 0, posImage.Width, posImage.Height), PixelFormat.Format32bppArgb);
                            converted = true;
                        }
                        string filename = "frame_" + frameNr + "_" + ladyId + "_" + frameImage.Device + ".tif";
                        var filePath = Path.Combine(folder, filename);

                        Rectangle rect = new Rectangle(0, 0, posImage.Width, posImage.Height);
                        // LockBits exposes the pixel buffer. BitmapSource.Create copies Stride
                        // times Height bytes from Scan0, which is why the bits can be unlocked and
                        // the clone disposed straight afterwards.
                        BitmapData bitmapData = posImage.LockBits(rect, ImageLockMode.ReadOnly, posImage.PixelFormat);
                        System.Windows.Media.PixelFormat pixelFormat = (System.Windows.Media.PixelFormat)ConvertBmpPixelFormat(posImage.PixelFormat);
                        BitmapSource source = BitmapSource.Create(posImage.Width, posImage.Height, posImage.HorizontalResolution, posImage.VerticalResolution, pixelFormat, null, bitmapData.Scan0, bitmapData.Stride * posImage.Height, bitmapData.Stride);
                        posImage.UnlockBits(bitmapData);
                        // Only a clone made above is disposed here; the original bitmap belongs to
                        // frameImage, which is disposed at the end of the loop.
                        if (converted)
                            posImage.Dispose();

                        FileStream stream = new FileStream(filePath, FileMode.Create);
                        TiffBitmapEncoder encoder = new TiffBitmapEncoder();
                        // Zip compression is lossless, so the TIFF keeps the source pixel values.
                        encoder.Compression = TiffCompressOption.Zip;
                        encoder.Frames.Add(BitmapFrame.Create(source));
                        encoder.Save(stream);
                        stream.Close();

                        if (context.WriteMetadata)
                        {
                            var frame = context.Recordings[context.ExportWorker.RecordingIndex].Frames[index];
                            creator.newFrame(frame);
                            creator.addImage(new FileInfo(filePath), frameImage.StreamIndex);
                        }

                        ladyId++;

                    }

                    frameImage.Dispose();
                }
            }
        }

        // Returns a System.Windows.Media.PixelFormat, boxed: a WPF type in a signature stops the
        // plug-in scan (MEF reflects every member) where WPF is missing, as under Mono.
        private static object ConvertBmpPixelFormat(PixelFormat pixelformat)
        {
            // Starts from Default, which saveAsTIFF treats as a format that needs conversion.
            System.Windows.Media.PixelFormat pixelFormats = System.Windows.Media.PixelFormats.Default;

            switch (pixelformat)
            {
                // GDI+ stores 24bpp RGB in memory as B, G, R bytes and the 32bpp formats as B, G,
                // R, A, which is why they map to Bgr24 and Bgra32.
                case PixelFormat.Format24bppRgb:
                    pixelFormats = System.Windows.Media.PixelFormats.Bgr24;
                    break;
                case PixelFormat.Format32bppRgb:
                    pixelFormats = System.Windows.Media.PixelFormats.Bgra32;
                    break;
                case PixelFormat.Format32bppArgb:
                    pixelFormats = System.Windows.Media.PixelFormats.Bgra32;
                    break;
                // 16-bit grayscale maps to Gray16, and any other format stays Default.
                case PixelFormat.Format16bppGrayScale:
                    pixelFormats = System.Windows.Media.PixelFormats.Gray16;
                    break;
                default:
                    break;
            }
            return pixelFormats;
        }

        /// <summary>
        /// Passes each decoded image of streamName in the frame to the video writer with a
        /// timestamp equal to the frame's Stamp minus start. Brightness is adjusted first when
        /// BrightenValue is not 0.
        /// </summary>
        protected void saveAsMovie(IExportMethodContext context, VideoWriter writer, int index, string streamName, List<string> selectedStreams, DateTime start)
        {
            if (context.Recordings[context.ExportWorker.RecordingIndex].Frames[index].ImageIndex.Count() > 0)
            {
                IFrameContents contents = ContentsProvider.GetFrameContents(context.Recordings[context.ExportWorker.RecordingIndex].Frames[index], selectedStreams);
                DateTime stamp = context.Recordings[context.ExportWorker.RecordingIndex].Frames[index].Stamp;
                IEnumerable<IFrameImage> posImages = contents.Images;
                IAudioClip audioContents = contents.Audio;

                foreach (IFrameImage frameImage in posImages)
                {
                    if (frameImage.Device == streamName)
                    {
                        System.Drawing.Bitmap image = frameImage.Bitmap;

                        if (context.BrightenValue != 0)
                            image = BitmapOperations.Normalize(image, context.BrightenValue, false);

                        // Example: with start at 10:00:00.000, a frame stamped 10:00:02.500 is
                        // written at 2.5 seconds.
                        writer.WriteVideoFrame(image, stamp - start);
                    }

                    frameImage.Dispose();
                }
            }
        }

        /// <summary>
        /// Writes one CSV row per global frame number from fromIndex to toIndex inclusive, crossing
        /// recording boundaries; the Frame column holds the global number. For a movie, dir is a
        /// file path, so its parent directory is used.
        /// </summary>
        protected virtual void SaveMetaData(IExportMethodContext context, string dir, int fromIndex, int toIndex, bool isMovie)
        {
            bool utm = context.ExportUtm;

            if (isMovie)
            {
                dir = Path.GetDirectoryName(dir);
            }

            // A negative start is clamped to 0.
            if (fromIndex < 0)
                fromIndex = 0;

            // CreateDirectory also succeeds when the folder already exists, so repeated exports
            // reuse it.
            var subDir = Directory.CreateDirectory(dir + "\\metadata");

            // Example: frames 0 to 99 go to metadata\MetaData_0-99.csv, and an existing file is
            // overwritten because the writer does not append.
            var fileName = subDir.FullName + "\\" + "MetaData_" + fromIndex + "-" + toIndex + ".csv";

            bool titleWritten = false;
            // Invariant culture keeps decimal points and dates independent of the machine's
            // locale.
            var config = new CsvConfiguration {CultureInfo = System.Globalization.CultureInfo.InvariantCulture};
            if (utm)
            {
                config.RegisterClassMap(new UtmMetadataClassMap());
            }
            else
            {
                config.RegisterClassMap(new MetadataClassMap());
            }

            using (var writer = new StreamWriter(fileName, false))
            {
                var csvWriter = new CsvWriter(writer, config);
                for (var frameNo = fromIndex; frameNo <= toIndex; frameNo++)
                {
                    // This also sets the shared RecordingIndex, which afterwards holds the
                    // recording of toIndex.
                    context.ExportWorker.RecordingIndex = getRecordingIndex(context, frameNo);
                    // Turns the global number into a position in its recording by subtracting the
                    // frame counts of earlier recordings; with recordings of 10 and 5 frames,
                    // frameNo 12 becomes frame 2 of recording 1.
                    int frameIndex = frameNo;
                    for (int i = 0; i < context.ExportWorker.RecordingIndex; i++)
                        frameIndex -= context.Recordings[i].Frames.Count;
                    // A title line with the first frame's recording path and stamp, followed by a
                    // blank line, is written before the header, so the file does not begin with
                    // the header row.
                    if (!titleWritten)
                    {
                        writer.WriteLine(context.Recordings[context.ExportWorker.RecordingIndex].Frames[frameIndex].Recording.Path + " - " + context.Recordings[context.ExportWorker.RecordingIndex].Frames[frameIndex].Stamp.ToString());
                        writer.WriteLine();
                        if (utm)
                        {
                            csvWriter.WriteHeader(typeof(UtmMetadataRecord));
                        }
                        else
                        {
                            csvWriter.WriteHeader(typeof(MetadataRecord));
                        }
                        titleWritten = true;
                    }

                    if (utm)
                    {
                        csvWriter.WriteRecord<UtmMetadataRecord>(new UtmMetadataRecord(context.Recordings[context.ExportWorker.RecordingIndex].Frames[frameIndex], frameNo));
                    }
                    else
                    {
                        csvWriter.WriteRecord<MetadataRecord>(new MetadataRecord(context.Recordings[context.ExportWorker.RecordingIndex].Frames[frameIndex], frameNo));
                    }
                }
            }
        }

        /// <summary>
        /// Writes rows for an explicit frame sequence. The file name carries the positions of the
        /// first and last frames as found by findMatchingIndexInRecording, while the Frame column
        /// counts from 0 in export order.
        /// </summary>
        protected virtual void SaveMetaData(IExportMethodContext context, string dir, IEnumerable<IFrame> frames, bool isMovie)
        {
            bool utm = context.ExportUtm;
            if (isMovie)
            {
                dir = Path.GetDirectoryName(dir);
            }

            List<IFrame> framesInRecording = context.Recordings[context.ExportWorker.RecordingIndex].Frames.ToList<IFrame>();
            List<IFrame> framesInExport = frames.ToList();

            // The casts need Entities.Frame instances, and an empty sequence throws at index 0.
            int fromIndex = findMatchingIndexInRecording(context, (Telviren.SDK.Data.Entities.Frame)framesInExport[0]);
            int toIndex = findMatchingIndexInRecording(context, (Telviren.SDK.Data.Entities.Frame)framesInExport[framesInExport.Count -1]);

            var subDir = Directory.CreateDirectory(dir + "\\metadata");

            string fileName = null;
            // Equirectangular exports get an _equi infix, so they do not overwrite the plain
            // metadata file for the same range.
            if (context.ExportEquiRectangular)
            {
                fileName = subDir.FullName + "\\" + "MetaData_equi_" + fromIndex + "-" + toIndex + ".csv";
            }
            else
            {
                fileName = subDir.FullName + "\\" + "MetaData_" + fromIndex + "-" + toIndex + ".csv";
            }

            var config = new CsvConfiguration { CultureInfo = System.Globalization.CultureInfo.InvariantCulture };
            if (utm)
            {
                config.RegisterClassMap(new UtmMetadataClassMap());
            }
            else
            {
                config.RegisterClassMap(new MetadataClassMap());
            }

            using (var writer = new StreamWriter(fileName, false))
            {
                var csvWriter = new CsvWriter(writer, config);
                // The title line uses the recording path and stamp of the first frame in the
                // sequence.
                writer.WriteLine(frames.ElementAt(0).Recording.Path + " - " + frames.ElementAt(0).Stamp.ToString());
                writer.WriteLine();
                if (utm)
                {
                    csvWriter.WriteHeader(typeof(UtmMetadataRecord));
                }
                else
                {
                    csvWriter.WriteHeader(typeof(MetadataRecord));
                }
                for (int frameIndex = 0; frameIndex < framesInExport.Count; frameIndex++)
                {
                    if (utm)
                    {
                        csvWriter.WriteRecord<UtmMetadataRecord>(new UtmMetadataRecord(framesInExport[frameIndex], frameIndex));
                    }
                    else
                    {
                        csvWriter.WriteRecord<MetadataRecord>(new MetadataRecord(framesInExport[frameIndex], frameIndex));
                    }
                }
            }
        }

        /// <summary>
        /// Maps every MetadataRecord property. Stamp uses the round-trip "o" format, which keeps
        /// the DateTime's full precision and kind.
        /// </summary>
        internal class MetadataClassMap : CsvClassMap<MetadataRecord>
        {
            internal MetadataClassMap()
            {
                Map(m => m.Frame);
                Map(m => m.Altitude);
                Map(m => m.Azimuth);
                Map(m => m.Heading);
                Map(m => m.Latitude);
                Map(m => m.Longitude);
                Map(m => m.NMEA);
                Map(m => m.NumberOfSatellites);
                Map(m => m.Pitch);
                Map(m => m.Quality);
                Map(m => m.Roll);
                Map(m => m.Stamp).TypeConverterOption("o");
            }
        }

        /// <summary>
        /// Flat snapshot of one frame's position and attitude plus a frame number supplied by the
        /// caller rather than read from the frame.
        /// </summary>
        internal class MetadataRecord
        {
            internal MetadataRecord(Telviren.SDK.Data.Entities.Frame frame, int frameNo)
            {
                Frame = frameNo;
                Altitude = frame.Altitude;
                Azimuth = frame.Azimuth;
                Heading = frame.Heading;
                Latitude = frame.Latitude;
                Longitude = frame.Longitude;
                NMEA = frame.NMEA;
                NumberOfSatellites = frame.NumberOfSatallites;
                Pitch = frame.Pitch;
                Quality = frame.Quality;
                Roll = frame.Roll;
                Stamp = frame.Stamp;
            }

            /// <summary>
            /// This overload casts with as, so a frame that is not an Entities.Frame arrives as
            /// null and the first property read throws NullReferenceException.
            /// </summary>
            internal MetadataRecord(IFrame frame, int frameNo) : this(frame as Telviren.SDK.Data.Entities.Frame, frameNo)
            {
            }

            public double Altitude { get; private set; }

            public double Azimuth { get; private set; }

            public int Frame { get; private set; }

            public double Heading { get; private set; }

            public double Latitude { get; private set; }

            public double Longitude { get; private set; }

            public string NMEA { get; private set; }

            public byte NumberOfSatellites { get; private set; }

            public double Pitch { get; private set; }

            public double Quality { get; private set; }

            public double Roll { get; private set; }

            public DateTime Stamp { get; private set; }
        }

        /// <summary>
        /// Fixes the column order with explicit indices and formats the numbers: Frame is padded to
        /// six digits (42 becomes 000042), latitude and longitude get six decimals, altitude,
        /// azimuth and heading four, and pitch, quality and roll three.
        /// </summary>
        internal class UtmMetadataClassMap : CsvClassMap<UtmMetadataRecord>
        {
            internal UtmMetadataClassMap()
            {
                Map(m => m.Frame).Index(0).TypeConverterOption("D6");
                Map(m => m.Utm).Index(1);
                Map(m => m.Latitude).Index(2).TypeConverterOption("F6");
                Map(m => m.Longitude).Index(3).TypeConverterOption("F6");
                Map(m => m.Altitude).Index(4).TypeConverterOption("F4");
                Map(m => m.Azimuth).Index(5).TypeConverterOption("F4");
                Map(m => m.Heading).Index(6).TypeConverterOption("F4");
                Map(m => m.NMEA).Index(7);
                Map(m => m.NumberOfSatellites).Index(8);
                Map(m => m.Pitch).Index(9).TypeConverterOption("F3");
                Map(m => m.Quality).Index(10).TypeConverterOption("F3");
                Map(m => m.Roll).Index(11).TypeConverterOption("F3");
                Map(m => m.Stamp).Index(12).TypeConverterOption("o");
            }
        }

        /// <summary>
        /// Same as MetadataRecord plus a Utm column, converted from latitude and longitude by
        /// WGS84Utilities.ToUtm.
        /// </summary>
        internal class UtmMetadataRecord
        {
            internal UtmMetadataRecord(Telviren.SDK.Data.Entities.Frame frame, int frameNo)
            {
                Frame = frameNo;
                Altitude = frame.Altitude;
                Azimuth = frame.Azimuth;
                Heading = frame.Heading;
                Latitude = frame.Latitude;
                Longitude = frame.Longitude;
                // The column text is whatever ToString gives for the value ToUtm returns.
                Utm = WGS84Utilities.ToUtm(frame.Latitude, frame.Longitude).ToString();
                NMEA = frame.NMEA;
                NumberOfSatellites = frame.NumberOfSatallites;
                Pitch = frame.Pitch;
                Quality = frame.Quality;
                Roll = frame.Roll;
                Stamp = frame.Stamp;
            }

            /// <summary>
            /// Same cast as in MetadataRecord: a frame that is not an Entities.Frame reaches the
            /// main constructor as null.
            /// </summary>
            internal UtmMetadataRecord(IFrame frame, int frameNo) : this(frame as Telviren.SDK.Data.Entities.Frame, frameNo)
            {
            }

            public double Altitude { get; private set; }

            public double Azimuth { get; private set; }

            public int Frame { get; private set; }

            public double Heading { get; private set; }

            public double Latitude { get; private set; }

            public double Longitude { get; private set; }

            public string NMEA { get; private set; }

            public byte NumberOfSatellites { get; private set; }

            public double Pitch { get; private set; }

            public double Quality { get; private set; }

            public double Roll { get; private set; }

            public DateTime Stamp { get; private set; }

            public string Utm { get; private set; }
        }
    }
}
