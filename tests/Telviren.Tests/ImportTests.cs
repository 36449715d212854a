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
        static readonly DateTime Start = new DateTime(2021, 3, 4, 10, 0, 0, DateTimeKind.Utc);

        readonly string _folder = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N"));

        public ImportTests() { Directory.CreateDirectory(_folder); }

        public void Dispose() { Directory.Delete(_folder, true); }

        class Context : IImportMethodContext
        {
            public readonly List<int> Progress = new List<int>();
            public void ReportProgress(int percentageComplete) { Progress.Add(percentageComplete); }
        }

        string Path_(string name) => Path.Combine(_folder, name);

        /// <summary>
        /// A 64x48 test picture at 10 frames a second, for the given seconds.
        /// </summary>
        string MakeVideo(string name, int seconds, string extra = "")
        {
            string file = Path_(name);
            var info = new ProcessStartInfo("ffmpeg", $"-v error -y -f lavfi -i testsrc=size=64x48:rate=10 -t {seconds} -pix_fmt yuv420p {extra} \"{file}\"")
                { UseShellExecute = false, RedirectStandardError = true };
            using (var process = Process.Start(info))
            {
                string errors = process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, errors);
            }
            return file;
        }

        static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

        static List<IMessage> Read(string recording, string stream)
        {
            var result = new List<IMessage>();
            var found = RecordingStreamsFactory.GetRecordingStreams(RecordingInfo.FromDirectory(recording)).SingleOrDefault(x => x.Name == stream);
            if (found == null)
                return result;
            using (var reader = found.CreateReader())
            {
                IMessage message;
                while ((message = reader.ReadNext()) != null)
                    result.Add(message);
            }
            return result;
        }

        static IGeographicCoordinate Position(IMessage message) => message.Coordinates.OfType<IGeographicCoordinate>().Single();

        static DateTime Utc(IMessage message) => message.Coordinates.OfType<IUTCTimeCoordinate>().Single().UtcDateTime;

        string OnlyRecording(string parent) => Directory.GetDirectories(parent).Single();

        // 001 Movie + JSON GPS

        MovieMaker.Plugins.MoviePlusJsonGps.MoviePlusJsonGpsImportMethod MoviePlusJson(string json)
        {
            File.WriteAllText(Path_("track.json"), json);
            var method = new MovieMaker.Plugins.MoviePlusJsonGps.MoviePlusJsonGpsImportMethod();
            Set(method, "_baseVideoFile", MakeVideo("movie.mp4", 1));
            Set(method, "_positionFile", Path_("track.json"));
            Set(method, "_outputDirectory", Directory.CreateDirectory(Path_("out")).FullName);
            Set(method, "_cameraHeight", 1.8m);
            return method;
        }

        [Fact]
        public void MoviePlusJsonGpsWritesThePositionTrackTheVideoFramesAndAnEquirectangularSetup()
        {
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
            Assert.Equal(10, frames.Count);
            Assert.Equal(Start.AddSeconds(0.3), Utc(frames[3]));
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
            var method = MoviePlusJson(@"{""tracks"":[{""startTime"":""2021-03-04T10:00:00Z"",""dimensions"":[""YAW""],""times"":[0],""points"":[[3]]}]}");
            method.Run(new Context());

            string recording = OnlyRecording(Path_("out"));
            Assert.Empty(Read(recording, "nmea"));
            Assert.Equal(10, Read(recording, "cam0").Count);
        }
    }
}
