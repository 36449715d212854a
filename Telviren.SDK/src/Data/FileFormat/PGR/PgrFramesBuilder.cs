/*
 * Builds the frame list of a Ladybug PGR recording, one frame per readable image, from each
 * image's clock and embedded GPS sentences. After reading, it spreads runs of repeated positions
 * between distinct fixes and derives headings. When the recording has no setup file, it generates
 * a single-server camera setup from the stream's calibration and writes the mask images and
 * setup.hsf beside the recording. Progress is reported per image read, and OnCompleted fires
 * whether the build succeeds or fails.
 */
using System;
using System.Runtime.InteropServices;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Decoding.Ladybug;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat.PGR
{
    /// <summary>
    /// Builds all frames of a PGR stream and fills them with the GPS location
    /// data stored in its images.
    /// </summary>
    public class PgrFramesBuilder : FramesBuilderBase, IFramesBuilder
    {
        public PgrFramesBuilder(IRecordingInfo recordingInfo, IFrameFactory factory) : base(recordingInfo, factory)
        {
        }

        public override IFramesDataSet BuildFrames()
        {
            var result = new FramesDataSet();
            try
            {
                using (var streamContext = new LadybugStreamContext())
                {
                    streamContext.InitializeForReading(RecordingInfo.Path);
                    streamContext.ExtractCalibration(RecordingInfo.Path);

                    LadybugStreamHeadInfo info;
                    LadybugError error = Ladybug.GetStreamHeader((IntPtr)streamContext, out info, null);
                    HandleError(error);

                    uint numImages;
                    error = Ladybug.GetStreamNumOfImages((IntPtr)streamContext, out numImages);
                    HandleError(error);

                    LoadFramesDataSetFromLadybugStreamContext(result, (IntPtr)streamContext, numImages);
                    
                    // Interpolation runs before headings, so azimuths are computed from the
                    // interpolated positions rather than from runs of repeated fixes.
                    UtilityMethods.LinearInterpolatePositions(result);
                    UtilityMethods.AddHeadingToFramesDataSet(result);

                    if (!RecordingInfo.HasSetupFile)
                    {
                        var setup = new CameraServerConfiguration();
                        setup.CameraServers = new System.Collections.Generic.List<CameraServer>();
                        setup.Description = "Generated LB setup from PGR";
                        setup.Name = System.IO.Path.GetFileNameWithoutExtension(RecordingInfo.Path);

                        var lbServer = new CameraServer();
                        lbServer.Type = "LB";
                        // Opens its own Ladybug context on the same file and reads an image from
                        // it, separately from the stream context used above.
                        lbServer.CameraWindowConfiguration = LadyBugUtils.CreateLadybugConfiguration(RecordingInfo.Path);
                        // Each mask is written next to the recording as alphamask_ plus the
                        // StreamIndex plus .jpg. The window then refers to that file by URL with
                        // MaskValue 1, and the bitmap is dropped so the window keeps no in-memory
                        // mask.
                        foreach(var window in lbServer.CameraWindowConfiguration.CameraWindows)
                        {                            
                            window.URL = "alphamask_" + window.StreamIndex + ".jpg";
                            window.Mask.Save(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(RecordingInfo.Path), window.URL));
                            window.MaskValue = 1;
                            window.Mask = null;
                        }
                        setup.CameraServers.Add(lbServer);
                        // Parent of a DirectoryInfo built from the recording's file path is the
                        // folder that contains the recording, so setup.hsf lands beside the mask
                        // files.
                        CameraServerConfiguration.Save(setup, new System.IO.DirectoryInfo(RecordingInfo.Path).Parent.FullName, "setup.hsf");
                    }
                    return result;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw e;
            }
            finally
            {
                OnCompleted();
            }
        }

        /// <summary>
        /// Reads images in stream order. An image that fails to read is skipped with no frame and
        /// no progress report, and the next one is still attempted. The checked cast throws
        /// OverflowException if the image count exceeds int.MaxValue. Each entry's Offset is the
        /// image's position in the stream, which PgrRecordingObjectReader passes to GoToImage.
        /// </summary>
        private unsafe void LoadFramesDataSetFromLadybugStreamContext(FramesDataSet result, IntPtr streamContext, uint numImages)
        {
            var total = checked((int)(numImages));
            for (uint i = 0; i < numImages; ++i)
            {
                LadybugImage image;
                LadybugError error = Ladybug.ReadImageFromStream(streamContext, out image);
                if (error == LadybugError.LADYBUG_OK)
                {
                    // The same id goes to the frame and to its image entry's FrameId, linking the
                    // two.
                    var frameId = Guid.NewGuid();

                    var imageIndexEntry = new ImageIndexEntry
                    {
                        File = "Ladybug",
                        Id = Guid.NewGuid(),
                        Offset = i,
                        Path = "/",
                        FrameId = frameId
                    };
                    var frame = FrameFactory.ConstructFrame(RecordingInfo, new System.Collections.Generic.List<IImageIndexEntry>(){imageIndexEntry});
                    frame.Id = frameId;
                    frame.Stamp = UtilityMethods.DateTimeFromLadybugImage(image);
                    frame.NMEA = string.Empty;
                    frame.Pose = new Pose(0, 0, 0, 0);

                    LadybugNMEAGPRMC rmc;
                    // RMC is applied first and sets the full date and time; GGA then replaces only
                    // the time of day, keeping the date already on the frame.
                    if (Ladybug.GetGPSNMEADataFromImage(ref image, "RMC", &rmc) == LadybugError.LADYBUG_OK)
                    {
                        AddGpsDataToLocation(rmc, frame);
                    }

                    LadybugNMEAGPGGA gga;
                    error = Ladybug.GetGPSNMEADataFromImage(ref image, "GPGGA", &gga);
                    if (error == LadybugError.LADYBUG_OK)
                    {
                        AddGpsDataToLocation(gga, frame);
                    }

                    result.Frames.Add(frame);
                    result.Images.Add(imageIndexEntry);
                    this.OnProgress(checked((int)(i + 1)), total);
                }
            }
        }

        /// <summary>
        /// Builds the stamp from the RMC date and time fields, passing the sub-second field as
        /// milliseconds. DateTime throws ArgumentOutOfRangeException for out-of-range parts, and
        /// nothing in this method catches it.
        /// </summary>
        private void AddGpsDataToLocation(LadybugNMEAGPRMC rmc, IFrame location)
        {
            location.Stamp = new DateTime(rmc.wRMCYear, rmc.ucRMCMonth, rmc.ucRMCDay, rmc.ucRMCHour, rmc.ucRMCMinute, rmc.ucRMCSecond, rmc.wRMCSubSecond);
        }

        /// <summary>
        /// Position is set before the stamp. If the time fields are out of range, the exception is
        /// logged and the frame keeps its new position and its earlier stamp.
        /// </summary>
        private void AddGpsDataToLocation(LadybugNMEAGPGGA gga, IFrame location)
        {
            try
            {
                location.Altitude = gga.dGGAAltitude;
                location.Latitude = gga.dGGALatitude;
                location.Longitude = gga.dGGALongitude;
                location.Stamp = new DateTime(location.Stamp.Year, location.Stamp.Month, location.Stamp.Day, gga.ucGGAHour, gga.ucGGAMinute, gga.ucGGASecond, gga.wGGASubSecond);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private void HandleError(LadybugError error)
        {
            if (error != LadybugError.LADYBUG_OK)
            {
                throw new Exception(error.ToString());
            }
        }
    }
}
