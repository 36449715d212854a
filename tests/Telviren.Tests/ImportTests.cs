/*
 * Runs the import plug-ins and converters end to end on input built by the tests: ffmpeg videos,
 * JSON and CSV tracks, NMEA logs, a hand-assembled FIT file, EXIF-tagged JPEGs and an XML delivery
 * package. Each import writes a recording folder. Read opens one stream of it through
 * RecordingStreamsFactory, and Position and Utc take the single geographic and UTC coordinate from
 * each message. Plug-ins normally set up by forms get their private fields written by Set, while
 * the video importer is configured through its command-line dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Telviren.Interfaces;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Decoding.Interfaces.Media;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Messages.Data;
using Xunit;

namespace Telviren.Tests
{
    /// <summary>
    /// MovieMaker's import plug-ins and converters, each run on input made here: videos made by
    /// ffmpeg, JSON, CSV and FIT metadata, JPEGs with EXIF tags, a Cyclomedia package.
    /// </summary>
    public class ImportTests : IDisposable
    {
        /// <summary>
        /// All generated tracks, videos and images are timed as offsets from this instant.
        /// </summary>
        static readonly DateTime Start = new DateTime(2021, 3, 4, 10, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The folder is unique per test instance. The constructor creates it and Dispose deletes
        /// it recursively.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N"));

        public ImportTests() { Directory.CreateDirectory(_folder); }

        public void Dispose() { Directory.Delete(_folder, true); }

        class Context : IImportMethodContext
        {
            public readonly List<int> Progress = new List<int>();
            /// <summary>
            /// Every reported percentage is kept, so tests can check that a run ended at 100.
            /// </summary>
            public void ReportProgress(int percentageComplete) { Progress.Add(percentageComplete); }
        }

        /// <summary>
        /// The trailing underscore keeps this helper apart from System.IO.Path.
        /// </summary>
        string Path_(string name) => Path.Combine(_folder, name);

        /// <summary>
        /// A 64x48 test picture at 10 frames a second, for the given seconds.
        /// </summary>
        string MakeVideo(string name, int seconds, string extra = "")
        {
            string file = Path_(name);
            // The lavfi testsrc input generates the picture. -y overwrites the output and -v error
            // limits stderr to errors. extra goes just before the output name, for options such as
            // creation-time metadata. ffmpeg must be on the PATH.
            var info = new ProcessStartInfo("ffmpeg", $"-v error -y -f lavfi -i testsrc=size=64x48:rate=10 -t {seconds} -pix_fmt yuv420p {extra} \"{file}\"")
                { UseShellExecute = false, RedirectStandardError = true };
            using (var process = Process.Start(info))
            {
                // Reading stderr to the end before WaitForExit keeps ffmpeg from blocking on a
                // full pipe.
                string errors = process.StandardError.ReadToEnd();
                process.WaitForExit();
                // A nonzero exit fails the test with ffmpeg's own error text as the message.
                Assert.True(process.ExitCode == 0, errors);
            }
            return file;
        }

        /// <summary>
        /// Only private instance fields are looked up. GetField returns null for an unknown name,
        /// so a renamed field shows up here as NullReferenceException.
        /// </summary>
        static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

        static List<IMessage> Read(string recording, string stream)
        {
            var result = new List<IMessage>();
            // Names are compared with ==, so stream names are case-sensitive: "nmea" and "NMEA"
            // are different streams.
            var found = RecordingStreamsFactory.GetRecordingStreams(RecordingInfo.FromDirectory(recording)).SingleOrDefault(x => x.Name == stream);
            // A missing stream gives an empty list, which lets tests assert that a stream was not
            // written.
            if (found == null)
                return result;
            using (var reader = found.CreateReader())
            {
                IMessage message;
                // ReadNext returns null once the stream is exhausted.
                while ((message = reader.ReadNext()) != null)
                    result.Add(message);
            }
            return result;
        }

        /// <summary>
        /// Single throws unless the message carries exactly one geographic coordinate.
        /// </summary>
        static IGeographicCoordinate Position(IMessage message) => message.Coordinates.OfType<IGeographicCoordinate>().Single();

        static DateTime Utc(IMessage message) => message.Coordinates.OfType<IUTCTimeCoordinate>().Single().UtcDateTime;

        /// <summary>
        /// Each import is expected to leave exactly one recording folder under the parent.
        /// </summary>
        string OnlyRecording(string parent) => Directory.GetDirectories(parent).Single();

        // Movie + JSON GPS

        MovieMaker.Plugins.MoviePlusJsonGps.MoviePlusJsonGpsImportMethod MoviePlusJson(string json)
        {
            File.WriteAllText(Path_("track.json"), json);
            var method = new MovieMaker.Plugins.MoviePlusJsonGps.MoviePlusJsonGpsImportMethod();
            // A one-second clip at 10 frames a second. The camera height of 1.8 set below must
            // reappear in setup.hsf.
            Set(method, "_baseVideoFile", MakeVideo("movie.mp4", 1));
            Set(method, "_positionFile", Path_("track.json"));
            Set(method, "_outputDirectory", Directory.CreateDirectory(Path_("out")).FullName);
            Set(method, "_cameraHeight", 1.8m);
            return method;
        }

        [Fact]
        public void MoviePlusJsonGpsWritesThePositionTrackTheVideoFramesAndAnEquirectangularSetup()
        {
            // An orientation track and a position track. The positions sit at 0, 0.5 and 1 s, so
            // the third is stamped Start + 1 s at 52.3, 5.3, 12.
            var method = MoviePlusJson(@"{""tracks"":[
                {""startTime"":""2021-03-04T10:00:00Z"",""dimensions"":[""ROLL"",""PITCH"",""YAW""],""times"":[0,0.6],""points"":[[1,2,3],[4,5,6]]},
                {""startTime"":""2021-03-04T10:00:00Z"",""dimensions"":[""LATITUDE"",""LONGITUDE"",""ELEVATION""],""times"":[0,0.5,1],
                 ""points"":[[52.1,5.1,10],[52.2,5.2,11],[52.3,5.3,12]]}]}");
            var context = new Context();
            method.Run(context);

            string recording = OnlyRecording(Path_("out"));
            var fixes = Read(recording, "nmea");
            Assert.Equal(3, fixes.Count);
            Assert.Equal(Start.AddSeconds(1), Utc(fixes[2]));
            Assert.Equal(52.3, Position(fixes[2]).Latitude.Value, 6);
            Assert.Equal(5.3, Position(fixes[2]).Longitude.Value, 6);
            Assert.Equal(12, Position(fixes[2]).Altitude.Value, 6);

            var frames = Read(recording, "cam0");
            // One second at 10 frames a second gives 10 frames, and frame 3 is stamped 0.3 s after
            // Start.
            Assert.Equal(10, frames.Count);
            Assert.Equal(Start.AddSeconds(0.3), Utc(frames[3]));
            // Frames are stored as MJPEG at the source size of 64×48. Decoding one with Bitmap
            // checks the height.
            var video = (IVideo)frames[3].Data.Single();
            Assert.Equal(VideoCodecType.MJPEG, video.VideoCodec.Codec);
            Assert.Equal(64u, video.VideoCodec.Width);
            using (var image = new System.Drawing.Bitmap(new MemoryStream(video.Data)))
                Assert.Equal(48, image.Height);

            Assert.Equal(1.8m, CameraServerConfiguration.CreateFromFile(Path.Combine(recording, "setup.hsf")).CameraHeight);
            Assert.Equal(100, context.Progress.Last());
        }

        [Fact]
        public void MoviePlusJsonGpsWithoutAPositionTrackStillWritesTheVideo()
        {
            // There is only a yaw track, so no position stream is written, but the video still is.
            var method = MoviePlusJson(@"{""tracks"":[{""startTime"":""2021-03-04T10:00:00Z"",""dimensions"":[""YAW""],""times"":[0],""points"":[[3]]}]}");
            method.Run(new Context());

            string recording = OnlyRecording(Path_("out"));
            Assert.Empty(Read(recording, "nmea"));
            Assert.Equal(10, Read(recording, "cam0").Count);
        }

        // Video with Metadata, through its command line

        Import.Video.VideoImportMethod VideoWithMetadata(string type, string metadata, out bool configured, string video = null)
        {
            var method = new Import.Video.VideoImportMethod();
            // The keys mirror the command-line options. An interval of 0.1 s at 10 frames a second
            // keeps every frame. ConfigureCommandLine reports whether the configuration was
            // accepted.
            configured = method.ConfigureCommandLine(new Dictionary<string, string>
            {
                { "VideoType", type }, { "VideoFile", video ?? MakeVideo("video.mp4", 2) }, { "MetadataFile", metadata },
                { "Interval", "0.1" }, { "Equirect", "false" }
            });
            return method;
        }

        string RunVideoImport(Import.Video.VideoImportMethod method)
        {
            string recording = null;
            // ImportCompleted hands over the single recording that was written.
            method.ImportCompleted += (s, e) => recording = e.Recordings.Single().FullName;
            method.Run(new Context());
            // No exception may have been logged during the run.
            Assert.Empty(method.Logging.Where(x => x.Key == ICommandLineImportMethodConstants.EXCEPTION));
            // what the command line's --import-open opens
            Assert.Equal(recording, Path.Combine(method.Result()[ICommandLineImportMethodConstants.PARENT_DIRECTORY], method.Result()[ICommandLineImportMethodConstants.RECORDING_NAME]));
            return recording;
        }

        [Fact]
        public void TyphoonTelemetryGivesNmeaAfterTheStartAndFramesAtTheInterval()
        {
            // Rows fall half a second past each second, with altitude 40 + i, latitude 52.i and
            // longitude 5.i.
            File.WriteAllLines(Path_("typhoon.csv"), new[] { "time,a,b,c,alt,lat,lon,d,gps,e,sats,roll,azimuth,pitch" }
                .Concat(Enumerable.Range(0, 3).Select(i => $"20210304 10:00:0{i}:500,0,0,0,{40 + i},52.{i},5.{i},0,True,0,7,1.5,90,3")));
            var method = VideoWithMetadata("Typhoon", Path_("typhoon.csv"), out bool configured);
            Assert.True(configured);
            // Start is the first row's stamp, half a second past the test's Start.
            Assert.Equal(new DateTime(2021, 3, 4, 10, 0, 0, 500), method.Start.Stamp);

            string recording = RunVideoImport(method);
            // The folder is named from the start time, down to the second.
            Assert.Equal("Recording2021-03-04_10-00-00", Path.GetFileName(recording));
            // the start entry, which has no NMEA sentence, is left out
            var fixes = Read(recording, "NMEA");
            Assert.Equal(2, fixes.Count);
            // The second position written is the third row: latitude 52.2 and altitude 40 + 2 =
            // 42.
            Assert.Equal(52.2, Position(fixes[1]).Latitude.Value, 6);
            Assert.Equal(42, Position(fixes[1]).Altitude.Value, 6);
            // 20 frames at 10 a second, each kept at an interval of 0.1 s
            Assert.Equal(20, Read(recording, "cam1").Count);
            Assert.Equal("cam1", CameraServerConfiguration.CreateFromFile(Path.Combine(recording, "setup.hsf")).CameraServers.Single().CameraWindowConfiguration.CameraWindows.Single().ID);

            // a video that cannot be converted is reported, and no recording is handed on
            File.WriteAllBytes(Path_("broken.mp4"), new byte[64]);
            var broken = VideoWithMetadata("Typhoon", Path_("typhoon.csv"), out configured, Path_("broken.mp4"));
            Assert.True(configured);
            // If ImportCompleted fires for the broken video, the test fails.
            broken.ImportCompleted += (s, e) => Assert.True(false, "completed");
            broken.Run(new Context());
            Assert.Contains("Conversion Error", broken.Logging[ICommandLineImportMethodConstants.EXCEPTION]);
            // The result is empty, so the command line has nothing to open.
            Assert.Empty(broken.Result());
        }

        [Fact]
        public void TyphoonAnotherMetadataFileReplacesTheFirstOnesRows()
        {
            Func<string, int, string> telemetry = (name, rows) =>
            {
                File.WriteAllLines(Path_(name), new[] { "time,a,b,c,alt,lat,lon,d,gps,e,sats,roll,azimuth,pitch" }
                    .Concat(Enumerable.Range(0, rows).Select(i => $"20210304 10:00:0{i}:500,0,0,0,40,52.{i},5.{i},0,True,0,7,1.5,90,3")));
                return Path_(name);
            };
            var method = VideoWithMetadata("Typhoon", telemetry("first.csv", 3), out bool configured);
            Assert.True(configured);
            // Setting another file re-reads the metadata and replaces the list, so it holds 2
            // rows, not 3 + 2.
            method.MetaDataFile = telemetry("second.csv", 2);
            Assert.Equal(2, method.MetaDataList.Count);
        }

        /// <summary>
        /// NMEA checksum: the XOR of every character after '$', written as two upper-case hex
        /// digits after '*'.
        /// </summary>
        static string Nmea(string sentence) => sentence + "*" + sentence.Skip(1).Aggregate(0, (sum, c) => sum ^ c).ToString("X2");

        [Fact]
        public void GoProNmeaLogIsStampedOnTheVideosEncodingDate()
        {
            // creation_time gives the video an encoding date, on which the log's times of day are
            // placed.
            string video = MakeVideo("gopro.mp4", 2, "-metadata creation_time=2021-03-04T10:00:00Z");
            File.WriteAllLines(Path_("gopro.log"), new[]
            {
                Nmea("$GPGGA,100001.00,5223.400,N,00510.200,E,1,08,0.9,21.4,M,47.5,M,,"),
                "garbage",
                Nmea("$GPGGA,100002.50,5223.500,N,00510.300,E,1,08,0.9,21.4,M,47.5,M,,")
            });
            var method = VideoWithMetadata("GoPro", Path_("gopro.log"), out bool configured, video);
            Assert.True(configured);
            Assert.Equal(3, method.MetaDataList.Count);

            // the shell shows the frame rate as "10,00 frames/second" where a comma is the decimal separator
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The finally restores the culture, so later code on this thread is unaffected.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("nl-NL");
            string recording;
            try { recording = RunVideoImport(method); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
            Assert.Equal(20, Read(recording, "cam1").Count);
            var fixes = Read(recording, "NMEA");
            Assert.Equal(2, fixes.Count);
            // The second sentence is at 2.5 s past the hour, so it is stamped Start + 2.5 s. Its
            // latitude 5223.500 means 52° 23.5′.
            Assert.Equal(Start.AddSeconds(2.5), Utc(fixes[1]));
            Assert.Equal(52 + 23.5 / 60, Position(fixes[1]).Latitude.Value, 6);

            // a video without an encoding date, and a type that no importer has, are refused
            VideoWithMetadata("GoPro", Path_("gopro.log"), out configured, MakeVideo("undated.mp4", 1));
            Assert.False(configured);
            // Configuration runs on a task with a limit, so a hang fails the test after 30 s
            // instead of stalling it.
            var unknown = System.Threading.Tasks.Task.Run(() => { VideoWithMetadata("Hero", Path_("gopro.log"), out bool known); return known; });
            Assert.True(unknown.Wait(TimeSpan.FromSeconds(30)), "configuring waits for metadata that nothing reads");
            Assert.False(unknown.Result);
        }

        /// <summary>
        /// A record is the header byte followed by all the parts concatenated in order.
        /// </summary>
        static byte[] FitRecord(byte header, params byte[][] parts) => new[] { header }.Concat(parts.SelectMany(x => x)).ToArray();

        static byte[] FitFile(params byte[][] records)
        {
            var data = records.SelectMany(x => x).ToArray();
            // The header is 4 + 4 + 4 + 2 = 14 bytes: four fixed bytes, the data length in the
            // machine's byte order, ".FIT" and two zero bytes.
            var header = new byte[] { 14, 0x10, 0x54, 0x08 }.Concat(BitConverter.GetBytes(data.Length)).Concat(System.Text.Encoding.ASCII.GetBytes(".FIT")).Concat(new byte[2]).ToArray();
            var file = header.Concat(data).ToList();
            // The CRC covers header and data and is appended last.
            file.AddRange(BitConverter.GetBytes(FitCrc(file)));
            return file.ToArray();
        }

        /// <summary>
        /// Each byte is taken one bit at a time, least significant bit first. When the crc's low
        /// bit differs from the data bit, the crc shifts right and is XORed with 0xA001; otherwise
        /// it only shifts.
        /// </summary>
        static ushort FitCrc(IEnumerable<byte> bytes)
        {
            ushort crc = 0;
            foreach (var b in bytes)
                for (int bit = 0; bit < 8; bit++)
                    crc = (ushort)((((crc ^ (b >> bit)) & 1) != 0) ? (crc >> 1) ^ 0xA001 : crc >> 1);
            return crc;
        }

        [Fact]
        public void GarminFitPositionsAreTimedByTheCorrelationAndStartAtTheVideo()
        {
            // a FIT file: a timestamp correlation (local time L, system time 1000 s), then three GPS
            // fixes at system times 1000, 1001 and 1002 s
            uint local = (uint)(Start - new DateTime(1989, 12, 31, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            byte[] U32(uint v) => BitConverter.GetBytes(v);
            byte[] U16(ushort v) => BitConverter.GetBytes(v);
            byte[] S32(int v) => BitConverter.GetBytes(v);
            var records = new List<byte[]>
            {
                FitRecord(0x40, new byte[] { 0, 0 }, U16(162), new byte[] { 4, 253, 4, 0x86, 1, 4, 0x86, 3, 4, 0x86, 5, 2, 0x84 }),
                FitRecord(0x00, U32(local), U32(1000), U32(local), U16(0)),
                FitRecord(0x41, new byte[] { 0, 0 }, U16(160), new byte[] { 5, 253, 4, 0x86, 0, 2, 0x84, 1, 4, 0x85, 2, 4, 0x85, 3, 4, 0x86 })
            };
            for (int i = 0; i < 3; i++)
                records.Add(FitRecord(0x01, U32(1000u + (uint)i), U16(250), S32((int)((52 + i / 10.0) / 180 * Math.Pow(2, 31))), S32((int)(5.0 / 180 * Math.Pow(2, 31))), U32((uint)((30 + i + 500) * 5))));
            File.WriteAllBytes(Path_("track.fit"), FitFile(records.ToArray()));
            // the video ends (its last write) two seconds after the second fix
            string video = MakeVideo("garmin.mp4", 2);
            File.SetLastWriteTime(video, Start.AddSeconds(3));

            var method = VideoWithMetadata("Garmin", Path_("track.fit"), out bool configured, video);
            Assert.True(configured);
            Assert.Equal(Start.AddSeconds(1.25), method.Start.Stamp);

            // the start has no NMEA sentence, so the list's first entry is left out
            var fixes = Read(RunVideoImport(method), "NMEA");
            Assert.Equal(2, fixes.Count);
            // The second position written is the third fix, with latitude 52.2 and altitude 32.
            Assert.Equal(Start.AddSeconds(2.25), Utc(fixes[1]));
            Assert.Equal(52.2, Position(fixes[1]).Latitude.Value, 6);
            Assert.Equal(32, Position(fixes[1]).Altitude.Value, 6);
        }

        [Fact]
        public void ConfigurableCsvIsReadThroughItsColumnMapping()
        {
            File.WriteAllLines(Path_("log.csv"), new[] { "when,lat,lon,alt" }
                .Concat(Enumerable.Range(0, 3).Select(i => $"2021-03-04T10:00:0{i}Z,5223.{i}00,00510.200,{10 + i}")));
            // on the command line nothing maps the columns yet: the importer answers at once, with
            // no start, and the command line fails instead of waiting
            var method = VideoWithMetadata("Configurable", Path_("log.csv"), out bool configured);
            Assert.False(configured);
            Assert.Equal("Could not parse metadata!", method.Logging[ICommandLineImportMethodConstants.ERROR_MSG]);

            // what the settings form does on OK
            var importer = (Import.Video.Generic.GenericVideoImporter)method.VideoImportMethods.Single(x => x.Name == "Configurable");
            importer.Mappings = new Dictionary<string, string> { { "Time", "when" }, { "Latitude", "lat" }, { "Longitude", "lon" }, { "Altitude", "alt" } };
            foreach (var setting in new Dictionary<string, object> { { "TimeFormat", "iso" }, { "TimeIsUTC", true }, { "Degrees", true }, { "West", true } })
                importer.GetType().GetProperty(setting.Key, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(importer, setting.Value);
            // Re-reading with a header row and a comma separator fills the method's MetaDataList.
            importer.MetadataTable = importer.ReadMetaDataTable(true, ",");

            Assert.Equal(3, method.MetaDataList.Count);
            // With TimeIsUTC set, the start converted to UTC must equal Start.
            Assert.Equal(Start, method.Start.Stamp.ToUniversalTime());
            var fixes = Read(RunVideoImport(method), "NMEA");
            Assert.Equal(2, fixes.Count);
            // The second position written comes from the third row: 52 + 23.2/60.
            Assert.Equal(52 + 23.2 / 60, Position(fixes[1]).Latitude.Value, 6);
            Assert.Equal(-(5 + 10.2 / 60), Position(fixes[1]).Longitude.Value, 6);
        }

        [Fact]
        public void VideoWithMetadataRefusesAMissingMetadataFile()
        {
            var method = VideoWithMetadata("Typhoon", Path_("missing.csv"), out bool configured);
            Assert.False(configured);
            // A metadata path that does not exist is refused during configuration with its own
            // message.
            Assert.Equal("Invalid metadata file!", method.Logging[ICommandLineImportMethodConstants.ERROR_MSG]);
        }

        // JPEG folders

        static byte[] Rationals(params double[] values) =>
            values.SelectMany(v => BitConverter.GetBytes((uint)Math.Round(v * 1000)).Concat(BitConverter.GetBytes(1000u))).ToArray();

        /// <summary>
        /// EXIF ASCII values end in a NUL byte.
        /// </summary>
        static byte[] Ascii(string text) => System.Text.Encoding.ASCII.GetBytes(text + "\0");

        /// <summary>
        /// A 32x24 JPEG with the given EXIF tags.
        /// </summary>
        static void Jpeg(string file, params Tuple<ushort, MovieMaker.Utils.ExifType, byte[]>[] tags)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var bitmap = new System.Drawing.Bitmap(32, 24))
            {
                using (var g = System.Drawing.Graphics.FromImage(bitmap))
                    g.Clear(System.Drawing.Color.Teal);
                // The tags are set on the bitmap before saving, so the encoder writes them into
                // the file.
                foreach (var tag in tags)
                    MovieMaker.Utils.Exif.SetPropertyItem(bitmap, (MovieMaker.Utils.ExifTag)tag.Item1, tag.Item2, tag.Item3);
                var codec = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders().First(x => x.MimeType == "image/jpeg");
                MovieMaker.Utils.Exif.Save(bitmap, file, codec, new System.Drawing.Imaging.EncoderParameters(0));
            }
        }

        static Tuple<ushort, MovieMaker.Utils.ExifType, byte[]> Tag(ushort tag, MovieMaker.Utils.ExifType type, byte[] value) => Tuple.Create(tag, type, value);

        /// <summary>
        /// EXIF DateTimeOriginal and SubSecTimeOriginal, and a GPS position.
        /// </summary>
        static void Jpeg(string file, DateTime time, string subSec, double lat, double lon, double alt) =>
            Jpeg(file, Tag(0x9003, MovieMaker.Utils.ExifType.Ascii, Ascii(time.ToString("yyyy:MM:dd HH:mm:ss"))),
                Tag(0x9291, MovieMaker.Utils.ExifType.Ascii, Ascii(subSec)),
                Tag(0x0001, MovieMaker.Utils.ExifType.Ascii, Ascii(lat < 0 ? "S" : "N")),
                Tag(0x0002, MovieMaker.Utils.ExifType.Rational, Rationals(Math.Abs(lat), 0, 0)),
                Tag(0x0003, MovieMaker.Utils.ExifType.Ascii, Ascii(lon < 0 ? "W" : "E")),
                Tag(0x0004, MovieMaker.Utils.ExifType.Rational, Rationals(Math.Abs(lon), 0, 0)),
                Tag(0x0005, MovieMaker.Utils.ExifType.Byte, new byte[] { 0 }),
                Tag(0x0006, MovieMaker.Utils.ExifType.Rational, Rationals(alt)));

        [Fact]
        public void JpegFoldersBecomeOneCameraStreamEachTimedAndPlacedByExif()
        {
            var local = new DateTime(2021, 3, 4, 10, 0, 0);
            for (int i = 0; i < 2; i++)
            {
                // Two frames per camera, one second apart, at latitude 52.5 + i/10 and longitude
                // 4.25 west. The folders differ in SubSec.
                Jpeg(Path_($"images/front-02/img{i + 1}.jpg"), local.AddSeconds(i), "25", 52.5 + i / 10.0, -4.25, 12);
                Jpeg(Path_($"images/rear-5/img{i + 1}.jpg"), local.AddSeconds(i), "5", 52.5 + i / 10.0, -4.25, 12);
            }
            var method = new MovieMaker.Plugins.JPEG.JPEGImportMethod();
            Set(method, "_baseImageDirectory", Path_("images"));
            Set(method, "_outputDirectory", Directory.CreateDirectory(Path_("out")).FullName);
            // With this flag set, frame times come from the original date-time tag.
            Set(method, "_checkOriginalDateTime", true);
            string recording = null;
            method.ImportCompleted += (s, e) => recording = e.Recordings.Single().FullName;
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as its decimal separator, yet the SubSec strings must still read
            // as fractions of a second.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try { method.Run(new Context()); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }

            Assert.Equal(OnlyRecording(Path_("out")), recording);
            // "front-02" is camera 2, and SubSec "25" is 250 ms in any culture
            var front = Read(recording, "cam2");
            Assert.Equal(2, front.Count);
            // The tags hold local time, so the stored UTC converted back gives the local start
            // plus 1.25 s.
            Assert.Equal(local.AddSeconds(1.25), Utc(front[1]).ToLocalTime());
            Assert.Equal(52.6, Position(front[1]).Latitude.Value, 6);
            Assert.Equal(-4.25, Position(front[1]).Longitude.Value, 6);
            // SubSec "5" means 500 ms.
            Assert.Equal(local.AddSeconds(0.5), Utc(Read(recording, "cam5")[0]).ToLocalTime());

            var windows = CameraServerConfiguration.CreateFromFile(Path.Combine(recording, "setup.hsf")).CameraServers
                .SelectMany(x => x.CameraWindowConfiguration.CameraWindows).Select(x => x.StreamIndex).OrderBy(x => x);
            // Each stream index has its own camera window.
            Assert.Equal(new[] { 2, 5 }, windows);
            Assert.Contains("sequence-leading cam2", File.ReadAllLines(Path.Combine(recording, "build.txt")));

            // The GPS date and time stamps are UTC, and stay on their day in any time zone.
            Jpeg(Path_("gps.jpg"), Tag(0x001D, MovieMaker.Utils.ExifType.Ascii, Ascii("2021:03:04")), Tag(0x0007, MovieMaker.Utils.ExifType.Rational, Rationals(10, 5, 3)));
            using (var image = System.Drawing.Image.FromFile(Path_("gps.jpg")))
            {
                // GetGpsTime returns a nullable value, and .Value throws if the image has no GPS
                // time.
                var gps = method.GetGpsTime(image).Value;
                Assert.Equal(new DateTime(2021, 3, 4, 10, 5, 3), gps);
                Assert.Equal(DateTimeKind.Utc, gps.Kind);
            }
        }

        // Indoor mobile mapping

        [Fact]
        public void IndoorMobileMappingWritesEachCamerasFramesAndTheHrsPositions()
        {
            // project 36303 (GPS time 10:05:03), frames 1 and 2 (the GPS altitude) of cameras 1 and 2
            foreach (var name in new[] { "001C0001", "001C0002", "002C0001", "002C0002" })
                Jpeg(Path_($"base/{name}.jpg"), Tag(0x0132, MovieMaker.Utils.ExifType.Ascii, Ascii("2021:03:04 10:05:03")),
                    Tag(0x0002, MovieMaker.Utils.ExifType.Rational, Rationals(52, 0, 0)), Tag(0x0004, MovieMaker.Utils.ExifType.Rational, Rationals(5, 0, 0)),
                    Tag(0x0006, MovieMaker.Utils.ExifType.Rational, Rationals(int.Parse(name.Substring(4)))),
                    Tag(0x0007, MovieMaker.Utils.ExifType.Rational, Rationals(10, 5, 3)));
            // This is a JPEG with nothing between its start and end markers. It must be dropped
            // rather than stop the job.
            File.WriteAllBytes(Path_("base/broken.jpg"), new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            // The rows hold a frame number, offsets of 100 and 600 and a latitude and longitude.
            // The offsets differ by 500.
            File.WriteAllLines(Path_("base/HRS36303.TXT"), new[] { "1 100 0 52.1 5.1", "2 600 0 52.2 5.2" });
            var worker = new System.ComponentModel.BackgroundWorker { WorkerReportsProgress = true };

            // The job is normally a BackgroundWorker's DoWork handler; here it is called directly,
            // with null sender and arguments.
            var exif = new MovieMaker.Plugins.IndoorMobileMapping.ExifJob(new DirectoryInfo(Path_("base")), worker);
            exif.DoWork(null, null);
            Assert.Equal(4, exif.Data.Values.Count(x => x.Valid));
            Assert.DoesNotContain(Path_("base/broken.jpg"), exif.Data.Keys);
            // 36303 is 10 × 3600 + 5 × 60 + 3, the seconds of day of the GPS time, which matches
            // HRS36303.TXT.
            var project = new MovieMaker.Plugins.IndoorMobileMapping.MobileMappingProject(36303);
            project.exifs.AddRange(exif.Data.Values.Where(x => x.ProjectNr == 36303));
            Assert.Equal(4, project.exifs.Count);

            // The write job takes the project's images and writes the recording under base/output.
            new MovieMaker.Plugins.IndoorMobileMapping.WriteJob(new DirectoryInfo(Path_("base")), new DirectoryInfo(Path_("base/output")), worker, project).DoWork(null, null);
            string recording = OnlyRecording(Path_("base/output"));
            Assert.Equal(2, Read(recording, "cam1").Count);
            var frame = Read(recording, "cam2")[1];
            Assert.Equal(new DateTime(2021, 3, 4, 10, 5, 3), Utc(frame));
            // Frame 2 of camera 2 takes its position from the second HRS row, 52.2.
            Assert.Equal(52.2, Position(frame).Latitude.Value, 6);
            var fixes = Read(recording, "gps");
            Assert.Equal(2, fixes.Count);
            Assert.Equal(5.1, Position(fixes[0]).Longitude.Value, 6);
            // each fix is stamped at its frame's offset in the HRS file
            Assert.Equal(TimeSpan.FromMilliseconds(500), Utc(fixes[1]) - Utc(fixes[0]));
        }

        // Ladybug and Cyclomedia, MovieMaker's own converters, as File → Import Data… runs them

        [Fact]
        public void CyclomediaDeliveryBecomesCameraAndNmeaStreamsBesideThePackage()
        {
            // Three recordings one second apart, at latitudes 52.10, 52.11 and 52.12, with ground
            // level offsets of 2, 3 and 4.
            var recordings = Enumerable.Range(0, 3).Select(i => new Import.Cyclomedia.Recording
            {
                ImageId = "IMG" + i, Latitude = 52.1 + i / 100.0, Longitude = 5.1, Height = 40, GroundLevelOffset = 2 + i,
                RecorderDirection = 10, RecordedAt = new Import.Cyclomedia.RecordedAt { DateTime = Start.AddSeconds(i) }
            }).ToList();
            var package = new Import.Cyclomedia.DataPackage { Datasets = new List<Import.Cyclomedia.Dataset> { new Import.Cyclomedia.Dataset { Recordings = recordings } } };
            Directory.CreateDirectory(Path_("delivery"));
            // The package is written with an XmlSerializer for the same DataPackage type.
            using (var file = File.Create(Path_("delivery/package.xml")))
                new System.Xml.Serialization.XmlSerializer(typeof(Import.Cyclomedia.DataPackage)).Serialize(file, package);
            // the second image is missing from the delivery
            foreach (var i in new[] { 0, 2 })
                Jpeg(Path_($"delivery/IMG{i}.jpg"));

            var progress = new List<int>();
            // The generic converter import method hands the lambda the selected files and a
            // recording writer.
            var method = new global::MovieMaker.ConverterImportMethod("Cyclomedia delivery", "*.xml", (files, writer) =>
            {
                var converter = new Import.Cyclomedia.CyclomediaConverter(files, new SDK.Messages.MessageFactory(), writer);
                converter.ProgressEvent += (c, percent) => progress.Add(percent);
                converter.Convert();
            });
            // The file list is a private field, normally filled when files are chosen.
            Set(method, "_files", new[] { Path_("delivery/package.xml") });
            string recording = null;
            method.ImportCompleted += (s, e) => recording = e.Recordings.Single().FullName;
            method.Run(new Context());

            // The recording is written next to the package, inside its folder.
            Assert.Equal(OnlyRecording(Path_("delivery")), recording);
            Assert.Equal(2, Read(recording, "cam1").Count);
            var fixes = Read(recording, "nmea");
            Assert.Equal(2, fixes.Count);
            // The second position written is recording 2: Start + 2 s, latitude 52.12, and height
            // 40 plus offset 4 = 44.
            Assert.Equal(Start.AddSeconds(2), Utc(fixes[1]));
            Assert.Equal(52.12, Position(fixes[1]).Latitude.Value, 6);
            Assert.Equal(44, Position(fixes[1]).Altitude.Value, 6);
            // the camera height is the mean ground level offset of all three recordings
            Assert.Equal(3m, CameraServerConfiguration.CreateFromFile(Path.Combine(recording, "setup.hsf")).CameraHeight);
            // Progress reached 100, so the converter ran to the end.
            Assert.Equal(100, progress.Last());

            // a corrupt image ends the run with its error: nothing reported complete
            Directory.CreateDirectory(Path_("corrupt"));
            // The package still lists three images, but only IMG0 exists, and it is three bytes
            // long.
            File.Copy(Path_("delivery/package.xml"), Path_("corrupt/package.xml"));
            File.WriteAllBytes(Path_("corrupt/IMG0.jpg"), new byte[] { 1, 2, 3 });
            progress.Clear();
            recording = null;
            Set(method, "_files", new[] { Path_("corrupt/package.xml") });
            // The conversion error escapes Run instead of being logged.
            Assert.ThrowsAny<Exception>(() => method.Run(new Context()));
            Assert.Null(recording);
            // The converter never reports 100 for a failed run.
            Assert.DoesNotContain(100, progress);
        }

        [Fact]
        public void PgrConverterSkipsAMissingStreamFile()
        {
            using (var writer = new RecordingWriter(_folder, "rec"))
            {
                var progress = new List<int>();
                // The only input is a .pgr path that does not exist.
                var converter = new Import.Ladybug.PGRConverter(new[] { Path_("missing.pgr") }, new SDK.Messages.MessageFactory(), writer);
                converter.ProgressEvent += (c, percent) => progress.Add(percent);
                converter.Convert();
                // The converter still reports 0 and then 100 for the file it skipped.
                Assert.Equal(new[] { 0, 100 }, progress);
            }
            // After the writer is disposed, the rec folder holds no files.
            Assert.Empty(Directory.GetFiles(Path_("rec")));
        }
    }
}
