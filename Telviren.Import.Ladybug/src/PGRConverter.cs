/*
 * Converts a list of recorded Ladybug stream files into "ladybug" messages that go to a recording
 * writer, and writes a camera setup the first time a recording directory lacks one. For each
 * existing file, Convert recreates the native processing and stream contexts, loads the stream's
 * own configuration, and then reads every frame. Each frame goes through StoreImages, which copies
 * its bytes and wraps them with codec metadata, GPS and time coordinates. Progress goes out
 * through a lock-free event, and Stop raises a flag that the frame loop checks. When the file loop
 * finishes, Dispose releases both native contexts and the writer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

using Telviren.SDK.Data.FileFormat.PGR;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Decoding.Interfaces.Media;
using Telviren.SDK.Decoding.Ladybug;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Messages.Data;
using Telviren.SDK.Interfaces.Messages.Types;
using Telviren.SDK.Math.Camera;
using Telviren.SDK.Messages.Coordinates;
using Telviren.SDK.Messages.Media;

namespace Telviren.Import.Ladybug
{
    using Ladybug = Telviren.SDK.Decoding.Ladybug.Ladybug;
    using LadybugDataFormat = Telviren.SDK.Decoding.Ladybug.LadybugDataFormat;

    /// <summary>
    /// Receives the converter and a whole-number percentage; Convert sends 0 first, values from
    /// CalculateProgress while frames are read, and 100 last.
    /// </summary>
    public delegate void ReportProgress(PGRConverter pgrConverter, int percent);

    /// <summary>
    /// Holds two native handles that the shared Ladybug calls need, so one instance should run one
    /// Convert at a time.
    /// </summary>
    public class PGRConverter : IDisposable
    {
        private readonly IMessageFactory _messageFactory;

        /// <summary>
        /// Supplies the output directory and recording name for setup files and receives every
        /// frame message; Dispose disposes it.
        /// </summary>
        private readonly IRecordingWriter _recordingWriter;
        /// <summary>
        /// Input paths in processing order; missing files are skipped, and the first entry's name
        /// becomes the generated setup's name.
        /// </summary>
        private readonly String[] _files;
        /// <summary>
        /// Native processing context; IntPtr.Zero means none exists, and initContexts replaces it
        /// for each file.
        /// </summary>
        private IntPtr _ladybugContext;
        /// <summary>
        /// Native stream context for the file being read; initStream replaces it for each file.
        /// </summary>
        private IntPtr _streamContext;
        /// <summary>
        /// Guards Dispose so a call from Convert and a later one from the finalizer release the
        /// handles only once.
        /// </summary>
        private Boolean isDisposed;

        private ReportProgress _reportProgressEvent;
        /// <summary>
        /// Set by Stop or by a failed frame read; nothing in Convert clears it, so for any later
        /// file only the first frame is stored.
        /// </summary>
        private Boolean _doStop;

        public event ReportProgress ProgressEvent
        {
            add
            {
                // Compare-and-swap loop: the combined delegate is published only if the field
                // still holds the value it was built from.
                ReportProgress handler = _reportProgressEvent;
                ReportProgress previous;

                // When another thread changed the field between the read and the swap,
                // CompareExchange returns that newer value and the loop rebuilds from it, so no
                // subscription is lost.
                do
                {
                    previous = handler;
                    ReportProgress updated = (ReportProgress) Delegate.Combine(previous, value);
                    handler = Interlocked.CompareExchange<ReportProgress>(ref _reportProgressEvent, updated, previous);
                }
                while (handler != previous);
            }
            remove
            {
                // Same retry pattern as add, using Delegate.Remove so a concurrent add or remove
                // is not overwritten.
                ReportProgress handler = _reportProgressEvent;
                ReportProgress previous;

                do
                {
                    previous = handler;
                    ReportProgress updated = (ReportProgress) Delegate.Remove(previous, value);
                    handler = Interlocked.CompareExchange<ReportProgress>(ref _reportProgressEvent, updated, previous);
                }
                while (handler != previous);
            }
        }

        /// <summary>
        /// Stores the arguments without checks; nothing native is created until Convert runs.
        /// </summary>
        public PGRConverter(String[] files, IMessageFactory messageFactory, IRecordingWriter recordingWriter)
        {
            this._files = files;
            this._messageFactory = messageFactory;
            this._recordingWriter = recordingWriter;
            this._doStop = false;
        }

        ~PGRConverter()
        {
            // Relies on the isDisposed guard, so it does nothing if Convert already disposed the
            // instance.
            Dispose();
        }

        public void Convert()
        {
            LadybugImage ladybugImage = new LadybugImage(); //Image data structure, holds info about the image and the data
            LadybugError error = LadybugError.LADYBUG_PGR_OK; //Return value, the loop goes on while it is OK
            LadybugStreamHeadInfo streamInfo = new LadybugStreamHeadInfo(); //Contains width and height
            LadybugColorProcessingMethod colors = LadybugColorProcessingMethod.LADYBUG_RIGOROUS; // The Special method for Color processing
            // Type of interpolation we're using


            ReportProgressEvent(0);

            // Starts with no handles and clears the dispose guard, so the Dispose at the end of
            // Convert runs even on an instance disposed before.
            _ladybugContext = IntPtr.Zero;
            _streamContext = IntPtr.Zero;
            isDisposed = false;

            int currentFile;
            // The loop also ends as soon as error is not OK, so a failed frame read stops
            // processing of the remaining files.
            for (currentFile = 0; LadybugError.LADYBUG_PGR_OK.Equals(error) && currentFile < _files.Length; currentFile++)
            {
                FileInfo inputFile = new FileInfo(_files[currentFile]);
                // A path that does not exist is skipped without a dialog or a progress report.
                if (!inputFile.Exists)
                    continue;


                // Destroys any context left from the previous file before creating fresh ones, so
                // each file starts from a clean processing state.
                initContexts();
                //Check for errors
                if (false == initStream(inputFile.FullName))
                    return;


                // Setup files are generated only while setup.hsf is absent from the recording
                // directory, so in practice only while handling the first readable file of a new
                // recording.
                if (!System.IO.File.Exists(System.IO.Path.Combine(System.IO.Path.Combine(_recordingWriter.ParentDirectory, _recordingWriter.RecordingName), "setup.hsf")))
                {
                    var mapping = new System.Collections.Generic.Dictionary<int, string>();
                    // Adds keys 7 to 12, six entries, each mapped to its own number as text, for
                    // example 7 to "7".
                    for (int stream = 7; stream < 13; stream ++)
                    {
                        mapping.Add(stream, stream.ToString());
                    }
                    var dev = CameraServerConfigurationFactory.CreateCameraServerConfiguration("CameraConfig", mapping, false);
                    var config = new CameraServerConfiguration();
                    config.CameraServers = new List<CameraServer>();
                    config.Description = "Generated LB setup from PGR";
                    config.Name = Path.GetFileNameWithoutExtension(_files.First());
                    var server = new CameraServer();
                    server.Type = "LB";
                    server.CameraWindowConfiguration = LadyBugUtils.CreateLadybugConfiguration(_ladybugContext, _streamContext);

                    // Each window's mask is written as alphamask_<StreamIndex>.jpg next to
                    // setup.hsf; the window then refers to it by URL with MaskValue 1, and the
                    // in-memory image is dropped before the config is saved.
                    foreach (var cw in server.CameraWindowConfiguration.CameraWindows) 
                    {
                        cw.URL = "alphamask_" + cw.StreamIndex + ".jpg";
                        cw.Mask.Save(System.IO.Path.Combine(System.IO.Path.Combine(_recordingWriter.ParentDirectory, _recordingWriter.RecordingName), cw.URL));
                        cw.MaskValue = 1;
                        cw.Mask = null;
                    }

                    config.CameraServers.Add(server);
                    // External camera servers from the generated mapping draw in the order of
                    // their stream index, so the camera for stream 7 draws before the one for
                    // stream 12.
                    foreach(CameraServer s in dev.CameraServers){
                        s.Type = "ext_cam";
                        s.CameraWindowConfiguration.CameraWindows.First().DrawingOrder = s.CameraWindowConfiguration.CameraWindows.First().StreamIndex;
                        config.AddCameraServer(s);
                    }


                    string savePath = System.IO.Path.Combine(_recordingWriter.ParentDirectory, _recordingWriter.RecordingName);
                    CameraServerConfiguration.Save(config, savePath, "setup.hsf");
                    // Written as build.txt in the same directory as setup.hsf.
                    var buildFile = new [] {
                        "verbose",
                        "buildingtype DEVICE_SEQUENCE",
                        "sequence-leading ladybug",
                        "reporting"
                    };
                    System.IO.File.WriteAllLines(System.IO.Path.Combine(savePath, "build.txt"), buildFile);

                }


                uint imageCount = 0;
                error = Ladybug.GetStreamNumOfImages(_streamContext, out imageCount);
                // When the frame count cannot be read, both contexts are rebuilt on the same file
                // and Convert returns at once, which skips the remaining files and the final 100
                // percent report.
                if (error != LadybugError.LADYBUG_PGR_OK)
                {
                    initContexts();
                    initStream(inputFile.FullName);
                    return;
                }
                else
                {
                    // A new temporary file receives the calibration embedded in the stream, and
                    // LoadConfig then applies it to the processing context; this order is required
                    // because LoadConfig reads from that path.
                    string configFile = Path.GetTempFileName(); //Gets the path to the config file att the end
                    error = Ladybug.GetStreamConfigFile(_streamContext, configFile); //Get Config
                    if (!checkError(error, "GetStreamConfigFile()"))
                        return;

                    error = Ladybug.GetStreamHeader(_streamContext, out streamInfo, null);
                    if (!checkError(error, "GetStreamHeader()"))
                        return;

                    error = Ladybug.LoadConfig(_ladybugContext, configFile);
                    if (!checkError(error, "LoadConfig()"))
                        return;
                    error = Ladybug.SetColorProcessingMethod(_ladybugContext, colors);
                    if (!checkError(error, "SetColorProcessingMethod()"))
                        return;
                    error = Ladybug.SetFalloffCorrectionFlag(_ladybugContext, false);
                    if (!checkError(error, "SetFalloffCorrectionFlag()"))
                        return;

                    // Rewinds to frame 0, so the reads below start at the beginning whatever the
                    // stream position was.
                    error = Ladybug.GoToImage(_streamContext, 0);
                    if (!checkError(error, "GoToImage()"))
                        return;

                    // The first frame is read and stored before the loop. The loop below then
                    // reads the other imageCount - 1, each read continuing from the current stream
                    // position.
                    error = Ladybug.ReadImageFromStream(_streamContext, out ladybugImage);
                    // A failed first read ends Convert without a dialog, unlike the reads in the
                    // loop.
                    if (LadybugError.LADYBUG_PGR_OK != error)
                        return;

                    // The frame duration is one over the header frame rate, for example 1/15 for a
                    // 15 fps stream.
                    IRational rational = _messageFactory.GetRational(1, streamInfo.ulFrameRate);
                    // Microseconds are cut down to whole milliseconds, so 123456 µs becomes 123 ms
                    // and finer detail is lost.
                    System.DateTime timeValue = FromUnixTime(ladybugImage.timeStamp.ulSeconds, ladybugImage.timeStamp.ulMicroSeconds / 1000);
                    TimeSpan t = TimeSpan.FromTicks(timeValue.Ticks);
                    // Ticks count from 0001-01-01, not from the Unix epoch, so this presentation
                    // time is the frame time in microseconds since year 1 at millisecond
                    // resolution, for example 123 ms gives a value ending in 123000.
                    UInt64 ptsMicroseconds = (UInt64)(t.TotalMilliseconds * 1000);
                    ICoordinate ptsCoordinate = _messageFactory.GetPtsTimeCoordinate(false, ptsMicroseconds);
                    // The trigger coordinate carries the camera's sequence id, not a time.
                    ICoordinate triggerCoordinate = _messageFactory.GetTriggerTimeCoordinate(false, ladybugImage.imageInfo.ulSequenceId);
                    ICoordinate timeCoordindate = _messageFactory.GetUTCTimeCoordinate(timeValue);
                    StoreImages(ref ladybugImage, ptsCoordinate, triggerCoordinate, timeCoordindate, rational);

                    // error is OK here, because a failed first read returned above, so this line
                    // only keeps any Stop request made earlier.
                    _doStop |= !LadybugError.LADYBUG_PGR_OK.Equals(error);
                    // The loop starts at 1 because frame 0 was stored above, and it checks _doStop
                    // before every read.
                    for (int i = 1; !_doStop && i < imageCount; i++)
                    {
                        error = Ladybug.ReadImageFromStream(_streamContext, out ladybugImage);
                        timeValue = FromUnixTime(ladybugImage.timeStamp.ulSeconds, ladybugImage.timeStamp.ulMicroSeconds / 1000);
                        t = TimeSpan.FromTicks(timeValue.Ticks);
                        ptsMicroseconds = (UInt64)(t.TotalMilliseconds * 1000);
                        ptsCoordinate = _messageFactory.GetPtsTimeCoordinate(false, ptsMicroseconds);
                        triggerCoordinate = _messageFactory.GetTriggerTimeCoordinate(false, ladybugImage.imageInfo.ulSequenceId);
                        timeCoordindate = _messageFactory.GetUTCTimeCoordinate(timeValue);
                        // A failed read shows a dialog and skips storing; the flag update below
                        // then ends both this loop and the file loop.
                        if (checkError(error, "ReadImageFromStream()"))
                        {
                            StoreImages(ref ladybugImage, ptsCoordinate, triggerCoordinate, timeCoordindate, rational);
                        }

                        // For example, file index 1 of 2 at image 50 of 100 gives (1 + 0.5) * 100
                        // / 2 = 75.
                        ReportProgressEvent(CalculateProgress(currentFile, _files.Length, i, (int) imageCount));

                        _doStop |= !LadybugError.LADYBUG_PGR_OK.Equals(error);
                    }
                }
            }

            // Runs after all files are handled and before the final report, so handlers that see
            // 100 can rely on the writer having been disposed.
            Dispose();
            ReportProgressEvent(100);
        }

        public void Stop()
        {
            // Only raises the flag; the current frame finishes, and Convert then stops before the
            // next read.
            _doStop = true;
        }

        /// <summary>
        /// Returns true for the ten listed raw and JPEG formats, 8, 12 and 16 bit, full and half
        /// height, through stacked case labels, and false for all others.
        /// </summary>
        private Boolean isImplemented(LadybugDataFormat format)
        {
            switch (format)
            {
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_JPEG8:
                    /*No break*/
                case LadybugDataFormat.LADYBUG_DATAFORMAT_RAW8:
                    /*No break*/
                case LadybugDataFormat.LADYBUG_DATAFORMAT_RAW12:
                    /*No break*/
                case LadybugDataFormat.LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW8:
                    /*No break*/
                case LadybugDataFormat.LADYBUG_DATAFORMAT_RAW16:
                    /*No break*/
                case LadybugDataFormat.LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW16:
                    /*No break*/
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG8:
                    /*No break*/
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_JPEG12:
                    /*No Break*/
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG12:
                    /*No Break*/
                case LadybugDataFormat.LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW12:
                    /*No break*/
                    return true;
                default:
                    return false;
            }
        }

        //High bit depth can be both optional (16bit Stream) or mandatory (12bit pixel values)!
        private Boolean isHighBitDepth(LadybugDataFormat format)
        {
            // The two 16-bit raw formats count as high bit depth, and so does each format accepted
            // by is12bit.
            Boolean optional = ((format == LadybugDataFormat.LADYBUG_DATAFORMAT_RAW16) ||
                                (format == LadybugDataFormat.LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW16));
            if (is12bit(format))
                return true;
            return optional;
        }

        //Do we need more than one byte per pixel?
        private Boolean is12bit(LadybugDataFormat format)
        {
            return ((format == LadybugDataFormat.LADYBUG_DATAFORMAT_RAW12) ||
                    (format == LadybugDataFormat.LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW12) ||
                    (format == LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_JPEG12) ||
                    (format == LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG12));
        }

        /// <summary>
        /// Scans the codec list returned by GetImageDecoders for a FormatID equal to format.Guid
        /// and returns the first match, or null when there is none.
        /// </summary>
        private ImageCodecInfo GetEncoder(ImageFormat format)
        {
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();

            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds one "ladybug" message for a frame and writes it: optional GPS from the frame's
        /// NMEA data, a copy of the raw image bytes, codec metadata, and the three time coordinates
        /// passed in by Convert.
        /// </summary>
        private unsafe void StoreImages(ref LadybugImage ladybugImage, ICoordinate ptsCoordinate, ICoordinate triggerCoordinate, ICoordinate timeCoordindate, IRational rational)
        {
            GeoGraphicCoordinateSimple gpsCoordinates = null;
            // error starts as OK, so the GPS block below always runs.
            LadybugError error = LadybugError.LADYBUG_PGR_OK;
            if (error == LadybugError.LADYBUG_PGR_OK)
            {
                LadybugNMEAGPGGA gpggaData;
                error = Ladybug.GetGPSNMEADataFromImage(ref ladybugImage,
                                                        "GPGGA", // NMEA sentence type, GPGGA = Global Positioning System Fix Data
                                                        &gpggaData);

                // A position is attached only when the GPGGA fix is valid; without it the message
                // carries no GPS coordinate.
                if (error == LadybugError.LADYBUG_PGR_OK && gpggaData.bValidData)
                {
                    LadybugNMEAGPRMC gpRmcData;
                    error = Ladybug.GetGPSNMEADataFromImage(
                        ref ladybugImage,
                        "GPRMC", // NMEA sentence type, GPRMC = Recommended Minimum Specific GPS/Transit Data
                        &gpRmcData);
                    // A valid GPRMC sentence adds its course to the GGA position; otherwise the
                    // coordinate is built without a course.
                    if (error == LadybugError.LADYBUG_PGR_OK && gpRmcData.bValidData)
                    {
                        gpsCoordinates = new GeoGraphicCoordinateSimple(true, gpggaData.dGGALatitude, gpggaData.dGGALongitude, gpggaData.dGGAAltitude, gpRmcData.dRMCCourse);
                    }
                    else
                        gpsCoordinates = new GeoGraphicCoordinateSimple(true, gpggaData.dGGALatitude, gpggaData.dGGALongitude, gpggaData.dGGAAltitude);
                }
            }

            //Copy Data
            Byte[] data = new Byte[ladybugImage.uiDataSizeBytes];
            // Copies uiDataSizeBytes bytes from the native buffer into a managed array that the
            // message keeps; the int cast limits a frame to int.MaxValue bytes.
            Marshal.Copy(new IntPtr(ladybugImage.pData), data, 0, (int)ladybugImage.uiDataSizeBytes);

            var ladybugImageBorder = new Telviren.SDK.Messages.Media.LadybugImageBorder
            {
                uiBottomRows = (int) ladybugImage.imageBorder.uiBottomRows,
                uiTopRows = (int) ladybugImage.imageBorder.uiTopRows,
                uiLeftCols = (int) ladybugImage.imageBorder.uiLeftCols,
                uiRightCols = (int) ladybugImage.imageBorder.uiRightCols
            };

            // Exactly six entries, indices 0 to 5, are taken from the per-image shutter and gain
            // arrays.
            var ladybugImageInfo = new Telviren.SDK.Messages.Media.LadybugImageInfo()
            {
                ulBayerGain = ladybugImage.imageInfo.ulBayerGain,
                ulBayerMap = ladybugImage.imageInfo.ulBayerMap,
                ulGamma = ladybugImage.imageInfo.ulGamma,
                ulSerialNum = ladybugImage.imageInfo.ulSerialNum,
                ulWhiteBalance = ladybugImage.imageInfo.ulWhiteBalance,
                ulShutter = new List<uint> {
                        ladybugImage.imageInfo.ulShutter[0],
                        ladybugImage.imageInfo.ulShutter[1],
                        ladybugImage.imageInfo.ulShutter[2],
                        ladybugImage.imageInfo.ulShutter[3],
                        ladybugImage.imageInfo.ulShutter[4],
                        ladybugImage.imageInfo.ulShutter[5]
                    },
                arulGainAdjust = new List<uint> {
                        ladybugImage.imageInfo.arulGainAdjust[0],
                        ladybugImage.imageInfo.arulGainAdjust[1],
                        ladybugImage.imageInfo.arulGainAdjust[2],
                        ladybugImage.imageInfo.arulGainAdjust[3],
                        ladybugImage.imageInfo.arulGainAdjust[4],
                        ladybugImage.imageInfo.arulGainAdjust[5]
                    }
            };

            // Codec parameters come straight from the frame: format, stippling, resolution, the
            // cropped and full sizes, the border and the image info above.
            var videoCodec = _messageFactory.GetVideoCodec((int)ladybugImage.dataFormat, ladybugImage.bStippled, (int)ladybugImage.stippledFormat,
                                    (int)ladybugImage.resolution, ladybugImage.uiCols, ladybugImage.uiRows,
                                    ladybugImage.uiFullCols, ladybugImage.uiFullRows,
                                    ladybugImageBorder, ladybugImageInfo);

            var video = _messageFactory.GetVideo("ladybug", data, rational, true, videoCodec);

            var msg = _messageFactory.GetMessage("ladybug");
            msg.Data.Add(video);
            // Adds the stream indices "1" to "6" to the first data item, which is the video just
            // added.
            for (int i = 1; i < 7; ++i) {
                _messageFactory.AddStreamIndicesToData(msg.Data.First(), i.ToString());
            }
            if (gpsCoordinates != null)
            {
                msg.Coordinates.Add(gpsCoordinates);
                _messageFactory.AddCoordinateToData(video, gpsCoordinates);
            }

            // Trigger and presentation time go only on the video data, while the UTC time also
            // goes on the message itself, as the GPS position does above.
            _messageFactory.AddCoordinateToData(video, triggerCoordinate);
            _messageFactory.AddCoordinateToData(video, ptsCoordinate);
            _messageFactory.AddCoordinateToData(video, timeCoordindate);
            msg.Coordinates.Add(timeCoordindate);
            // Written under the same "ladybug" key used to create the message.
            _recordingWriter.Write("ladybug", msg);

        }

        /// <summary>
        /// Adds seconds and then milliseconds to the Unix epoch, and the result has
        /// DateTimeKind.Utc.
        /// </summary>
        private DateTime FromUnixTime(long seconds, long miliseconds)
        {
            var time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            time = time.AddSeconds(seconds);
            time = time.AddMilliseconds(miliseconds);
            return time;
        }
        private void ReportProgressEvent(Int32 percent)
        {
            ReportProgress handler = _reportProgressEvent; //copy to local in case main-thread modified _reportProgressEvent during invoke
            if (handler != null)
            {
                handler(this, percent);
            }
        }

        /// <summary>
        /// Adds the finished fraction of the current file to the file index and scales it to 0 to
        /// 100, and the cast truncates. It is only called inside the frame loop, where the image
        /// count is at least 2, so there is no division by zero.
        /// </summary>
        private int CalculateProgress(int fileIndex, int numberOfFiles, int imageIndex, int numberOfImages)
        {
            var progress = (fileIndex + (double)imageIndex / numberOfImages) * 100 / numberOfFiles;
            return (int)progress;
        }

        #region Exceptions

        /// <summary>
        /// Destroys any existing processing context and then creates a new one; it returns false,
        /// after a fatal dialog, when a step fails.
        /// </summary>
        private Boolean initContexts()
        {
            LadybugError error;

            if (_ladybugContext != IntPtr.Zero)
            {
                try
                {
                    error = Ladybug.DestroyContext(ref _ladybugContext);
                    if (!checkFatalError(error, "DestroyContext()"))
                        return false;
                }
                catch
                {
                    // If destroying throws, the handle is only set to zero and a new context is
                    // still created.
                    _ladybugContext = IntPtr.Zero;
                }
            }

            error = Ladybug.CreateContext(out _ladybugContext);
            if (!checkFatalError(error, "CreateContext()"))
                return false;
            return true;
        }

        /// <summary>
        /// Stops and destroys any existing stream context, creates a new one, and opens filename
        /// for reading; it returns false after a fatal dialog when a step fails.
        /// </summary>
        private Boolean initStream(String filename)
        {
            LadybugError error;

            if (_streamContext != IntPtr.Zero)
            {
                try
                {
                    error = Ladybug.StopStream(_streamContext);
                    if (!checkFatalError(error, "StopStream()"))
                        return false;

                    error = Ladybug.DestroyStreamContext(ref _streamContext);
                    if (!checkFatalError(error, "DestroyStreamContext()"))
                        return false;
                }
                catch
                {
                    // If stopping or destroying throws, the handle is only set to zero and a new
                    // stream context is still created.
                    _streamContext = IntPtr.Zero;
                }
            }

            error = Ladybug.CreateStreamContext(out _streamContext);
            if (!checkFatalError(error, "CreateContext()"))
                return false;

            error = Ladybug.InitializeStreamForReading(_streamContext, filename, false);
            if (!checkFatalError(error, "Could not initialize stream file for reading!"))
                return false;
            return true;
        }

        //NOT FATAL
        Boolean checkError(LadybugError error, string msg)
        {
            // Shows a modal dialog with the SDK's error text, which blocks the calling thread
            // until it is closed, and returns false; callers decide whether to go on.
            if (error != LadybugError.LADYBUG_PGR_OK)
            {
                System.Windows.Forms.MessageBox.Show(msg + "\nError: " + Ladybug.ErrorToString(error), "A Processing Error Occured", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        //FATAL
        Boolean checkFatalError(LadybugError error, string msg)
        {
            // Same as checkError but with the fatal title and stop icon; it is used for context
            // and stream setup and teardown.
            if (error != LadybugError.LADYBUG_PGR_OK)
            {
                System.Windows.Forms.MessageBox.Show(msg + "\nError: " + Ladybug.ErrorToString(error), "A Fatal Error Has Occurred!", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                return false;
            }

            return true;
        }

        #endregion Exceptions

        /// <summary>
        /// Releases the stream context first and the processing context second, then disposes the
        /// writer.
        /// </summary>
        public void Dispose()
        {
            if (!isDisposed)
            {
                LadybugError error;
                //Destroy Stream
                if (_streamContext != IntPtr.Zero)
                {
                    try
                    {
                        error = Ladybug.StopStream(_streamContext);
                        // A failed native call returns before isDisposed is set, so a later call
                        // tries the release again.
                        if (!checkFatalError(error, "StopStream()"))
                            return;

                        error = Ladybug.DestroyStreamContext(ref _streamContext);
                        if (!checkFatalError(error, "DestroyStreamContext()"))
                            return;
                    }
                    catch
                    {
                        // An exception only sets the handle to zero, so disposal continues with
                        // the processing context.
                        _streamContext = System.IntPtr.Zero;
                    }
                }

                //Destroy Context
                if (_ladybugContext != IntPtr.Zero)
                {
                    try
                    {
                        error = Ladybug.DestroyContext(ref _ladybugContext);
                        if (!checkFatalError(error, "DestroyContext()"))
                            return;
                    }
                    catch
                    {
                        _ladybugContext = System.IntPtr.Zero;
                    }
                }

                // Disposes the writer passed in by the caller, so it cannot be used again after
                // Convert or Dispose.
                _recordingWriter.Dispose();

                isDisposed = true;
            }
        }
    }
}
