/*
 * Turns XML metadata packages and the JPEG images stored beside them into a recording. Each path
 * in the array is deserialized to a DataPackage, and for each recording whose "<ImageId>.jpg"
 * exists in the same folder, the image is re-encoded as an MJPG frame and written as a "cam1"
 * message, followed by an "nmea" message; both messages carry the same WGS84 position and UTC time
 * coordinates. Progress goes to the console and to ProgressEvent. After the loops, the mean
 * GroundLevelOffset becomes the camera height in a saved "setup.hsf" configuration. Stop only sets
 * a flag that the loops check, so a stopped run still saves the setup and reports 100.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml.Serialization;

using Telviren.SDK.Interfaces;
using Telviren.SDK.Messages.Coordinates;
using Telviren.SDK.Decoding.Interfaces.Media;
using GeoAPI.CoordinateSystems;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Math.Camera;

namespace Telviren.Import.Cyclomedia
{
    /// <summary>
    /// Receives the converter that raised it and a percentage between 0 and 100.
    /// </summary>
    public delegate void ReportProgress(CyclomediaConverter cyclomediaConverter, int percent);

    public class CyclomediaConverter
    {
        private readonly string[] _files;
        private readonly IMessageFactory _messageFactory;
        private readonly IRecordingWriter _recordingWriter;
        private readonly IGeographicCoordinateSystem wgs84 = GeographicCoordinateSystem.WGS84;
        /// <summary>
        /// Set by Stop and read only in the loop conditions of Convert, so the recording in
        /// progress is finished before the loops end.
        /// </summary>
        private bool _stop;

        public event ReportProgress ProgressEvent;

        public CyclomediaConverter(string[] files, IMessageFactory messageFactory, IRecordingWriter recordingWriter)
        {
            _files = files;
            _messageFactory = messageFactory;
            _recordingWriter = recordingWriter;
        }

        ~CyclomediaConverter()
        {
        }

        /// <summary>
        /// A file that fails to open, parse or convert ends the run with its exception, so no
        /// setup is saved and 100 is not reported for an incomplete recording.
        /// </summary>
        public void Convert()
        {
            FileInfo metadataFile;
            string cyclomediaFolderPath = null;
            FileStream fileStream = null;
            DataPackage dataPackage = null;
            // Holds longitude, latitude and height, in that order, and is overwritten for each
            // recording.
            double[] wgs84Coordinate = new double[3] { 0, 0, 0 };
            FileInfo fileInfo = null;
            // The 1x1 bitmaps make the Dispose calls after the loops valid even when no image file
            // was ever found.
            Bitmap src = new Bitmap(1, 1), dst = new Bitmap(1, 1), img = new Bitmap(1, 1), imgOrg = new Bitmap(1, 1);
            Telviren.SDK.Interfaces.Messages.Data.IVideo video = null;
            IVideoCodec videoCodec = null;
            Telviren.SDK.Interfaces.Messages.Types.IRational framerate = null;
            Telviren.SDK.Interfaces.Messages.Coordinates.ICoordinate wgs84Coord = null;
            Telviren.SDK.Interfaces.Messages.Coordinates.ICoordinate utcCoord = null;
            Telviren.SDK.Interfaces.Messages.IMessage nmeaMsg = null;
            Telviren.SDK.Interfaces.Messages.IMessage camMsg = null;
            // Sums GroundLevelOffset over every recording visited, whether or not its image
            // exists, and is divided by nrRecordings after the loops.
            double gound_level_offset = 0;
            int nrRecordings = 0;
            CameraServerConfiguration cameraServerConfiguration = null;

            ReportProgressEvent(0);

            for (int xml = 0; xml < _files.Count() && !_stop; xml++)
            {
                // A new serializer is built for each XML file.
                XmlSerializer serializer = new XmlSerializer(typeof(DataPackage));
                try
                {
                    metadataFile = new FileInfo(_files.ElementAt(xml));
                    cyclomediaFolderPath = metadataFile.DirectoryName;
                    fileStream = new FileStream(_files.ElementAt(xml), FileMode.Open, FileAccess.Read);
                    dataPackage = serializer.Deserialize(fileStream) as DataPackage;

                    for (int dataset = 0; dataset < dataPackage.Datasets.Count && !_stop; dataset++)
                    {
                        for (int rec = 0; rec < dataPackage.Datasets.ElementAt(dataset).Recordings.Count && !_stop ; rec++)
                        {
                            var recording = dataPackage.Datasets.ElementAt(dataset).Recordings.ElementAt(rec);

                            gound_level_offset += recording.GroundLevelOffset;
                            nrRecordings++;

                            // The image is looked up as ImageId plus ".jpg" in the XML file's own
                            // folder; a recording without it writes no messages but still counts
                            // toward the offset and progress.
                            fileInfo = new FileInfo(Path.Combine(cyclomediaFolderPath, recording.ImageId + ".jpg"));
                            if (fileInfo.Exists)
                            {
                                // The previous bitmap is disposed before the next is loaded, so
                                // only one decoded image is held at a time.
                                imgOrg.Dispose();
                                imgOrg = new Bitmap(fileInfo.FullName);

                                // Source and output dimensions are both taken from the loaded
                                // image.
                                videoCodec = _messageFactory.GetVideoCodec(
                                    Telviren.SDK.Decoding.Interfaces.Media.VideoCodecType.MJPG,
                                    Telviren.SDK.Decoding.Interfaces.Media.PixelFormatType.YUV422,
                                    (uint)imgOrg.Width,
                                    (uint)imgOrg.Height,
                                    (uint)imgOrg.Width,
                                    (uint)imgOrg.Height);
                                framerate = _messageFactory.GetRational(1, 1);

                                using (MemoryStream imageStream = new MemoryStream())
                                {
                                    // The bitmap is encoded again as JPEG, and those bytes, not
                                    // the file's original bytes, become the frame data.
                                    imgOrg.Save(imageStream, ImageFormat.Jpeg);
                                    video = _messageFactory.GetVideo(
                                        "cam1",
                                        imageStream.ToArray(),
                                        framerate,
                                        true,
                                        videoCodec);
                                }

                                // Fresh messages are created for each recording, so coordinates
                                // and data never accumulate across recordings.
                                nmeaMsg = _messageFactory.GetMessage("nmea");
                                camMsg = _messageFactory.GetMessage("cam1");

                                wgs84Coordinate[0] = recording.Longitude;
                                wgs84Coordinate[1] = recording.Latitude;
                                // Height is the recording height plus its ground level offset, for
                                // example 40.0 + 2.5 = 42.5; the coordinate built next also
                                // rotates RecorderDirection by 90 degrees modulo 360, so 300
                                // becomes 30.
                                wgs84Coordinate[2] = recording.Height + recording.GroundLevelOffset;


                                // The values are WGS84 degrees; latitude is at index 1 and
                                // longitude at index 0.
                                wgs84Coord = new GeoGraphicCoordinateSimple(
                                    true,
                                    recording.RecordedAt.DateTime,
                                    wgs84Coordinate[1],
                                    wgs84Coordinate[0],
                                    wgs84Coordinate[2],
                                    0,
                                    0,
                                    (recording.RecorderDirection + 90) % 360
                                );

                                // Only RecordedAt.DateTime is used; OffsetMinutes is not applied.
                                utcCoord = _messageFactory.GetUTCTimeCoordinate(recording.RecordedAt.DateTime);

                                // Both messages receive the same coordinate instances.
                                nmeaMsg.Coordinates.Add(wgs84Coord);
                                nmeaMsg.Coordinates.Add(utcCoord);

                                camMsg.Coordinates.Add(wgs84Coord);
                                camMsg.Coordinates.Add(utcCoord);
                                camMsg.Data.Add(video);

                                // For each recording, the camera message is written before the
                                // nmea message.
                                _recordingWriter.Write("cam1", camMsg);
                                _recordingWriter.Write("nmea", nmeaMsg);
                            }
                            // Progress is reported for recording 0 and every hundredth recording
                            // of each dataset.
                            if (rec % 100 == 0)
                            {
                                // Files, datasets and recordings each split the share of the level
                                // above them equally. For example, with 2 files, xml=1, 4
                                // datasets, dataset=2, 200 recordings and rec=100: 0.5 + 0.5 ×
                                // (0.5 + 0.25 × 0.5) = 0.8125, which reports 81.
                                ReportProgressEvent(
                                    (int)(
                                    (xml / (double)_files.Count() + (1.0 / _files.Count()) *
                                    (dataset / (double)dataPackage.Datasets.Count +
                                    (1.0 / dataPackage.Datasets.Count) * rec / dataPackage.Datasets.ElementAt(dataset).Recordings.Count)) * 100
                                    )
                                );
                            }

                        }
                    }
                    // The XML stream stays open until every dataset of this file has been
                    // processed.
                    fileStream.Close();
                    fileStream.Dispose();
                }
                catch
                {
                    // If opening fails, this may still refer to the previous file's stream, which
                    // has already been disposed; FileStream accepts a repeated Dispose.
                    fileStream?.Dispose();
                    throw;
                }
            }
        
            src.Dispose();
            dst.Dispose();
            img.Dispose();
            imgOrg.Dispose();

            // With no recordings at all, the offset stays 0 instead of dividing by zero.
            if (nrRecordings > 0)
                gound_level_offset = gound_level_offset / nrRecordings;

            cameraServerConfiguration = CameraServerConfigurationFactory.CreateEquirectangularCameraServerConfiguration();
            cameraServerConfiguration.CameraHeight = (decimal)gound_level_offset;
            // The setup is saved in the folder named by the writer's parent directory combined
            // with the recording name.
            CameraServerConfiguration.Save(cameraServerConfiguration, Path.Combine(_recordingWriter.ParentDirectory, _recordingWriter.RecordingName), "setup.hsf");
        
            ReportProgressEvent(100);
        }

        public void Stop()
        {
            _stop = true;
        }

        /// <summary>
        /// Writes the percentage to the console before raising the event, even when no handler is
        /// attached.
        /// </summary>
        private void ReportProgressEvent(int percent)
        {
            Console.WriteLine(percent);
            if (ProgressEvent != null)
                ProgressEvent(this, percent);
        }
    }
}
