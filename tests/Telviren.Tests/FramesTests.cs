/*
 * Tests building and reading the frames of a recording. WriteRecording writes, through
 * RecordingWriter, a "gps" stream with one NMEA GGA fix per second and a "cam1" stream of small
 * MJPEG images between the fixes, each with a UTC time coordinate. The tests open a Recording on
 * it. They expect frames.xml, a log and signals.csv to be built when frames.xml is missing, and an
 * existing frames.xml to be read as written. Positions, stamps and image offsets are checked
 * against the index via Offsets. Other tests cover the legacy frame builder and the repairer that
 * rescans a damaged data file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Telviren.SDK.Data;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Decoding.Interfaces.Media;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Messages;
using Telviren.SDK.Messages.Coordinates;
using Xunit;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace Telviren.Tests
{
    public class FramesTests : IDisposable
    {
        /// <summary>
        /// Every fix and image stamp is an offset from this UTC instant.
        /// </summary>
        static readonly DateTime Start = new DateTime(1994, 3, 23, 12, 35, 19, DateTimeKind.Utc);

        readonly string _parent = Path.Combine(Path.GetTempPath(), "frames-" + Guid.NewGuid().ToString("N"));
        readonly MessageFactory _factory = new MessageFactory();

        public FramesTests() { Directory.CreateDirectory(_parent); }

        public void Dispose() { Directory.Delete(_parent, true); }

        /// <summary>
        /// The directory that RecordingWriter creates under the parent for "rec".
        /// </summary>
        string Recording => Path.Combine(_parent, "rec");

        // A fix every second, heading north by 0.001 minute of latitude a second.
        static double Latitude(double second) => 52 + (23.400 + 0.001 * second) / 60;

        /// <summary>
        /// Latitude is written in NMEA ddmm.mmm, 5223.400 being 52 degrees 23.4 minutes; longitude
        /// 00510.200 E is 5 + 10.2/60 = 5.17 degrees.
        /// </summary>
        static string Gga(int second)
        {
            var sentence = string.Format(CultureInfo.InvariantCulture, "$GPGGA,{0:HHmmss},{1:0000.000},N,00510.200,E,1,08,0.9,21.4,M,47.5,M,,",
                Start.AddSeconds(second), 5223.400 + 0.001 * second);
            // The NMEA checksum is the XOR of every character after the '$', written as two
            // uppercase hex digits after '*'.
            return sentence + "*" + sentence.Skip(1).Aggregate(0, (sum, c) => sum ^ c).ToString("X2");
        }

        /// <summary>
        /// Red steps by 25 per image, so image numbers must stay at 10 or below for FromArgb; these
        /// tests go up to 9.
        /// </summary>
        static Color Colour(int image) => Color.FromArgb(25 * image, 100, 200);

        static byte[] Jpeg(int image)
        {
            using (var bitmap = new Bitmap(32, 24, PixelFormat.Format24bppRgb))
            using (var ms = new MemoryStream())
            {
                using (var g = Graphics.FromImage(bitmap))
                    g.Clear(Colour(image));
                bitmap.Save(ms, ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// "gps" with an NMEA fix every second and "cam1" with images in between, all stamped by
        /// the grabber; the fixes are no system coordinates, so the frames follow the images.
        /// </summary>
        void WriteRecording(int seconds, int imagesPerSecond, Func<int, byte[]> image, bool systemFixes = false)
        {
            using (var writer = new RecordingWriter(_parent, "rec"))
            {
                // Each second starts with its fix, followed by that second's images.
                for (int i = 0; i < seconds; i++)
                {
                    IMessage fix = _factory.GetMessage("gps");
                    fix.Coordinates.Add(_factory.GetUTCTimeCoordinate(Start.AddSeconds(i)));
                    fix.Coordinates.Add(new GeographicCoordinate(Gga(i), systemFixes));
                    Assert.True(writer.Write("gps", fix));
                    for (int j = 0; j < imagesPerSecond; j++)
                    {
                        // n numbers images across the whole recording, so image(n) and Colour(n)
                        // line up with the index order.
                        int n = i * imagesPerSecond + j;
                        // With 2 images a second they fall at 0, 0.5, 1, 1.5, ... seconds.
                        var time = Start.AddSeconds(i + j / (double)imagesPerSecond);
                        var video = _factory.GetVideo("cam1", image(n), _factory.GetRational(1, 25), true,
                            _factory.GetVideoCodec(VideoCodecType.MJPEG, PixelFormatType.YCbCr420, 32, 24, 32, 24));
                        _factory.AddCoordinateToData(video, _factory.GetUTCTimeCoordinate(time));
                        _factory.AddStreamIndicesToData(video, "1");
                        IMessage message = _factory.GetMessage("cam1");
                        message.Data.Add(video);
                        message.Coordinates.Add(_factory.GetUTCTimeCoordinate(time));
                        Assert.True(writer.Write("cam1", message));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the offsets of one stream's index entries in index order; Single throws if the
        /// stream is missing.
        /// </summary>
        List<long> Offsets(string stream) =>
            IndexFileReaderFactory.GetReaderForRecording(RecordingInfo.FromDirectory(Recording)).ReadEntries()
                .Single(x => x.Name == stream).Select(x => x.Offset).ToList();

        [Fact]
        public void BuildingFramesSyncsImagesAndNmeaIntoFramesXml()
        {
            WriteRecording(5, 2, Jpeg);
            // The build file asks for matlab output, verbose logging and a GPS distance filter of
            // 0.5.
            File.WriteAllText(Path.Combine(Recording, "build.txt"), "matlab\nverbose\ndataset-gps-filter min-distance 0.5\n");
            // a stream without entries keeps its own row in signals.csv
            File.WriteAllBytes(Path.Combine(Recording, "imu.dat"), new byte[0]);
            File.WriteAllBytes(Path.Combine(Recording, "imu.idx"), new byte[0]);

            // the build file's numbers have a dot also where a comma is the decimal separator
            var culture = Thread.CurrentThread.CurrentCulture;
            // Under nl-NL the decimal separator is a comma, so the build file's dot must still be
            // read as 0.5, which the log then prints as 0,5.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("nl-NL");
            Recording recording;
            try
            {
                recording = new Recording(Recording);
                // frames.xml is still missing here and only appears once Frames is read, as
                // checked below.
                Assert.False(recording.RecordingInfo.HasFramesXml);
                // 5 seconds of 2 images give 10 frames.
                Assert.Equal(10, recording.Frames.Count);
            }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
            Assert.Contains("[min-distance, 0,5(meters)]", File.ReadAllText(Path.Combine(Recording, "log.txt")));
            // An empty stream is expected to keep a row with a zero count.
            Assert.Contains("imu , 0,", File.ReadAllLines(Path.Combine(Recording, "signals.csv")));
            Assert.True(recording.RecordingInfo.HasFramesXml);

            var set = new FramesDataSet();
            set.ReadXml(recording.RecordingInfo.FramesXmlPath);
            Assert.Equal(10, set.Location.Count);
            var offsets = Offsets("cam1");
            for (int k = 0; k < 10; k++)
            {
                var location = set.Location[k];
                Assert.Equal(Start.AddSeconds(k / 2.0), location.Stamp.ToUniversalTime());
                // the fixes at the whole seconds, in between halfway, after the last one as the last
                Assert.Equal(Latitude(Math.Min(k / 2.0, 4)), location.Lattitude, 9);
                Assert.Equal(5.17, location.Longtitude, 9);
                // Altitude is the GGA altitude plus the geoid separation, 68.9.
                Assert.Equal(21.4 + 47.5, location.Altitude, 9);

                var image = set.Image.Single(x => x.Location == location.GUID);
                Assert.Equal("cam1", image.File);
                // Frame k must point at the k-th cam1 message in the data file.
                Assert.Equal(offsets[k], image.Offset);
            }

            // Frame ids must equal the Location GUIDs in the same order.
            Assert.Equal(recording.Frames.Select(x => x.Id), set.Location.Select(x => x.GUID));
            Assert.True(File.Exists(Path.Combine(Recording, "matlab", "overview.m")));
            // One non-comment line per frame in the camera's matlab data.
            Assert.Equal(10, File.ReadAllLines(Path.Combine(Recording, "matlab", "cam1.dat")).Count(x => !x.StartsWith("#")));
        }

        [Fact]
        public void TwoFixesAreEnoughToPlaceEachImage()
        {
            // Frames follow the images: the one after the last fix stands at that fix.
            WriteRecording(2, 2, Jpeg);
            var frames = new Recording(Recording).Frames;
            // Images at 0, 0.5, 1 and 1.5 seconds with fixes at 0 and 1 give 0, 0.5, 1 and 1,
            // compared at 9 decimals.
            Assert.Equal(new[] { 0, 0.5, 1, 1 }.Select(x => Math.Round(Latitude(x), 9)), frames.Select(x => Math.Round(x.Latitude, 9)));

            // Frames follow system fixes: each image goes to the nearest fix (0, 1/3 | 2/3, 1, 4/3, 5/3).
            Directory.Delete(Recording, true);
            WriteRecording(2, 3, Jpeg, true);
            Assert.Equal(new[] { 2, 4 }, new Recording(Recording).Frames.Select(x => x.ImageIndex.Count()));
        }

        [Fact]
        public void ARecordingWithFramesXmlReadsItsFramesAndDecodesTheirImages()
        {
            WriteRecording(2, 2, Jpeg);
            var info = RecordingInfo.FromDirectory(Recording);
            var offsets = Offsets("cam1");
            var written = new FramesDataSet();
            for (int k = 0; k < 4; k++)
            {
                // One index entry per cam1 message, each pointing at the matching offset.
                var entry = new ImageIndexEntry { Id = Guid.NewGuid(), FrameId = Guid.NewGuid(), Path = "/", File = "cam1", Offset = offsets[k] };
                // Stamps at whole seconds differ from the half-second image times, so stamps read
                // back show frames.xml was read rather than rebuilt.
                var frame = new Frame(info, new[] { entry }) { Id = entry.FrameId, Stamp = Start.AddSeconds(k), Latitude = Latitude(k), Longitude = 5.17 };
                if (k == 0)
                {
                    // Only frame 0 gets a pose and a sentence, so the others must come back with
                    // null.
                    frame.Pose = new Pose(0.5, 0.5, -0.5, 0.5);
                    frame.NMEA = Gga(0);
                }
                written.Frames.Add(frame);
                written.Images.Add(entry);
            }
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("nl-NL");
                FramesWriter.SaveFrames(written, info.FramesXmlPath);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            // Latitude(0) is 52 + 23.4/60 = 52.39, and it must be written with a dot despite
            // nl-NL.
            Assert.Contains("<Lattitude>52.39</Lattitude>", File.ReadAllText(info.FramesXmlPath));

            var recording = new Recording(Recording);
            var frames = recording.Frames;
            // No log means Recording read the frames.xml rather than building it.
            Assert.False(File.Exists(Path.Combine(Recording, "log.txt")));
            Assert.Equal(written.Frames.Select(x => x.Id), frames.Select(x => x.Id));
            // Twelve decimals show the latitude is stored without rounding.
            Assert.Equal(Latitude(3), frames[3].Latitude, 12);
            Assert.Equal(Start.AddSeconds(2), frames[2].Stamp.ToUniversalTime());
            Assert.Equal(new[] { 0.5, 0.5, -0.5, 0.5 }, new[] { frames[0].Pose.W, frames[0].Pose.X, frames[0].Pose.Y, frames[0].Pose.Z });
            Assert.Equal(Gga(0), frames[0].NMEA);
            Assert.Null(frames[1].Pose);
            Assert.Null(frames[1].NMEA);
            // Looking a frame up by its id must return the same instance as the list.
            Assert.Same(frames[1], frames[frames[1].Id]);
            Assert.Equal(4, recording.RecordingSummary.NFrames);
            // The two streams are gps and cam1.
            Assert.Equal(2, recording.RecordingSummary.NStreams);

            using (var provider = (FrameContentsProvider)FrameContentsProviderFactory.Provider(frames[0]))
            {
                foreach (var frame in frames)
                {
                    var image = provider.GetFrameContents(frame).Images.Single();
                    Assert.Equal("cam1", image.Device);
                    Assert.Equal(1, image.StreamIndex);
                    Assert.Equal(new Size(32, 24), image.Bitmap.Size);
                    var pixel = image.Bitmap.GetPixel(16, 12);
                    // The frame's position in the written list is its image number, hence its
                    // colour; the ±8 bounds allow for JPEG's loss.
                    var colour = Colour(written.Frames.FindIndex(x => x.Id == frame.Id));
                    Assert.InRange(pixel.R, colour.R - 8, colour.R + 8);
                    Assert.InRange(pixel.B, colour.B - 8, colour.B + 8);
                    image.Dispose();
                }
                // Asking only for "gps" must yield no images.
                Assert.Empty(provider.GetFrameContents(frames[0], new List<string> { "gps" }).Images);
            }
        }

        [Fact]
        public void LegacyFramesKeepTheLastFrameOfTheCameraEntries()
        {
            // Three cam1 entries 100 ms apart, with offsets 0, 1 and 2.
            var entries = Enumerable.Range(0, 3).Select(i => (IIndexFileEntry)new SerializableIndexEntry { device = "cam1", stamp = Start.AddMilliseconds(100 * i), offset = i }).ToList();
            var frames = Telviren.SDK.Data.FileFormat.Legacy.LegacyFramesBuilder.CreateFrameList(entries);
            // Each entry is expected as its own frame of one entry, keeping the last one too.
            Assert.Equal(new[] { 0L, 1, 2 }, frames.Select(x => x.Single().Offset));
        }

        [Fact]
        public void RepairRescansTheDataAndRewritesACutIndexPastABrokenMessage()
        {
            // twelve images of 1 MB, so that the broken second one lies more than 10 MB before the end
            WriteRecording(1, 12, i => new byte[1 << 20]);
            var offsets = Offsets("cam1");
            var dat = Path.Combine(Recording, "cam1.dat");
            using (var file = File.Open(dat, FileMode.Open))
            {
                // Four zero bytes at the start of the second message break it.
                file.Position = offsets[1];
                file.Write(new byte[4], 0, 4);
            }
            var idx = Path.Combine(Recording, "cam1.idx");
            // Halving the index drops entries, which only a rescan of the data can bring back.
            using (var file = File.Open(idx, FileMode.Open))
                file.SetLength(file.Length / 2);

            var repairer = RecordingRepairerFactory.GetRecordingRepairer(RecordingInfo.FromDirectory(Recording));
            var problems = new List<IRecordingStreamDefect>();
            repairer.FixingProblems += (sender, args) => problems.AddRange(args.Problems);
            repairer.Repair("cam1");

            // Exactly one defect is expected, naming the broken message's offset.
            var defect = problems.Single();
            Assert.Equal("cam1", defect.StreamName);
            Assert.Equal("No valid message at offset " + offsets[1], defect.Description);
            // The rewritten index holds every offset except the broken one, including those the
            // cut removed.
            Assert.Equal(offsets.Take(1).Concat(offsets.Skip(2)), Offsets("cam1"));

            // a recording whose data holds nothing broken is left as it is, whatever its index
            using (var file = File.Open(Path.Combine(Recording, "gps.idx"), FileMode.Open))
                file.SetLength(0);
            repairer.Repair("gps");
            Assert.Single(problems);
            Assert.Equal(0, new FileInfo(Path.Combine(Recording, "gps.idx")).Length);

            // An unknown stream name is rejected.
            Assert.Throws<ArgumentException>(() => repairer.Repair("nope"));
        }
    }
}
