/*
 * Writes a small two-stream recording with RecordingWriter and checks it by reading it back
 * through RecordingStreamsFactory and IndexFileReaderFactory: the messages, the index entries, the
 * codec numbers, and what happens when a data or index file is cut or deleted. Each test instance
 * gets its own parent folder. The constructor creates it and Dispose deletes it with everything
 * inside, so no two tests share files. The recording always lives at _parent/rec. WriteRecording
 * fills it, and Stream, ReadAll and Utc pull streams, messages and UTC times back out. One test
 * builds an old-format index by hand and checks which serialized types the SDK's binder accepts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Decoding.Interfaces.Media;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Messages.Data;
using Telviren.SDK.Messages;
using Telviren.SDK.Messages.Coordinates;
using Xunit;

namespace Telviren.Tests
{
    public class RecordingTests : IDisposable
    {
        /// <summary>
        /// The one GGA fix used for every gps message. Its latitude 2254.400 S is 22 + 54.4/60 =
        /// 22.906667 degrees and its longitude 04310.200 W is 43 + 10.2/60 = 43.17 degrees, both
        /// read back as negative values.
        /// </summary>
        const string Gga = "$GPGGA,123519,2254.400,S,04310.200,W,1,08,0.9,21.4,M,-5.6,M,,*69";
        /// <summary>
        /// UTC time of the first message; message i is stamped Start + 40·i ms, so the third one (i
        /// = 2) is Start + 80 ms.
        /// </summary>
        static readonly DateTime Start = new DateTime(2020, 5, 4, 12, 35, 19, DateTimeKind.Utc);

        /// <summary>
        /// xUnit creates a new instance for each test, so every test writes under its own unique
        /// folder.
        /// </summary>
        readonly string _parent = Path.Combine(Path.GetTempPath(), "rec-" + Guid.NewGuid().ToString("N"));
        readonly MessageFactory _factory = new MessageFactory();

        public RecordingTests() { Directory.CreateDirectory(_parent); }

        /// <summary>
        /// Recursive delete, so the recording and any files a test added or cut go with it.
        /// </summary>
        public void Dispose() { Directory.Delete(_parent, true); }

        /// <summary>
        /// RecordingWriter(_parent, "rec") writes into this subfolder, and every reader below opens
        /// it through Folder.
        /// </summary>
        string Recording => Path.Combine(_parent, "rec");

        /// <summary>
        /// Three NMEA fixes on "gps" and three JPEG frames on "cam1", one frame every 40 ms.
        /// </summary>
        void WriteRecording(VideoCodecType codec = VideoCodecType.MJPEG, PixelFormatType pixelFormat = PixelFormatType.YUV422P)
        {
            // Readers in the tests are opened only after this using block has disposed the writer.
            using (var writer = new RecordingWriter(_parent, "rec"))
            {
                for (int i = 0; i < 3; i++)
                {
                    var time = Start.AddMilliseconds(40 * i);

                    IMessage fix = _factory.GetMessage("gps");
                    fix.Coordinates.Add(_factory.GetUTCTimeCoordinate(time));
                    fix.Coordinates.Add(new GeographicCoordinate(Gga, false));
                    // Write returns a bool, and every write here must succeed.
                    Assert.True(writer.Write("gps", fix));

                    // Only the first frame (i == 0) is flagged as a key frame; the codec is given
                    // 64x48 both as size and as coded size.
                    var video = _factory.GetVideo("cam1", Frame(i), _factory.GetRational(1, 25), i == 0,
                        _factory.GetVideoCodec(codec, pixelFormat, 64, 48, 64, 48));
                    _factory.AddCoordinateToData(video, _factory.GetUTCTimeCoordinate(time));
                    // Stream index "1" comes back as the video's StreamIndices in the first test.
                    _factory.AddStreamIndicesToData(video, "1");
                    IMessage image = _factory.GetMessage("cam1");
                    image.Data.Add(video);
                    // The message itself carries the UTC time as well as its video data.
                    image.Coordinates.Add(_factory.GetUTCTimeCoordinate(time));
                    Assert.True(writer.Write("cam1", image));
                }
            }
        }

        /// <summary>
        /// Eight bytes that start with FF D8 and end with FF D9 like a JPEG, with i in the third
        /// byte so that frames can be told apart after reading.
        /// </summary>
        static byte[] Frame(int i) => new byte[] { 0xFF, 0xD8, (byte)i, 1, 2, 3, 0xFF, 0xD9 };

        /// <summary>
        /// Reads until ReadNext returns null at the clean end of the stream. The reader is disposed
        /// before the list is returned.
        /// </summary>
        static List<IMessage> ReadAll(IRecordingStream stream)
        {
            var result = new List<IMessage>();
            using (var reader = stream.CreateReader())
            {
                IMessage message;
                while ((message = reader.ReadNext()) != null)
                    result.Add(message);
            }
            return result;
        }

        /// <summary>
        /// Single throws if the recording has no stream of this name or more than one.
        /// </summary>
        IRecordingStream Stream(string name) =>
            RecordingStreamsFactory.GetRecordingStreams(new Folder(Recording)).Single(x => x.Name == name);

        /// <summary>
        /// Single throws unless exactly one UTC time coordinate is present.
        /// </summary>
        static DateTime Utc(IEnumerable<ICoordinate> coordinates) =>
            coordinates.OfType<IUTCTimeCoordinate>().Single().UtcDateTime;

        [Fact]
        public void WritesNmeaAndImageStreamsAndReadsThemBackThroughTheStreamsFactory()
        {
            WriteRecording();

            var streams = RecordingStreamsFactory.GetRecordingStreams(new Folder(Recording));
            // Sorted here so the check does not depend on the order the factory returns streams
            // in.
            Assert.Equal(new[] { "cam1", "gps" }, streams.Select(x => x.Name).OrderBy(x => x));

            var fixes = ReadAll(Stream("gps"));
            Assert.Equal(3, fixes.Count);
            Assert.All(fixes, x => Assert.Equal("gps", x.SourceId));
            // The third fix, i = 2, is stamped Start + 80 ms.
            Assert.Equal(Start.AddMilliseconds(80), Utc(fixes[2].Coordinates));
            var position = fixes[1].Coordinates.OfType<IGeographicCoordinate>().Single();
            Assert.Equal(Gga, position.NMEA);
            Assert.Equal(-22.906667, position.Latitude.Value, 6);
            Assert.Equal(-43.17, position.Longitude.Value, 6);

            var frames = ReadAll(Stream("cam1"));
            Assert.Equal(3, frames.Count);
            var video = (IVideo)frames[2].Data.Single();
            Assert.Equal(Frame(2), video.Data);
            Assert.Equal(new[] { "1" }, video.StreamIndices);
            // Only the first frame was written as a key frame, so frame 2 reads back as not one.
            Assert.False(video.KeyFrame);
            Assert.True(((IVideo)frames[0].Data.Single()).KeyFrame);
            Assert.Equal(VideoCodecType.MJPEG, video.VideoCodec.Codec);
            Assert.Equal(PixelFormatType.YUV422P, video.VideoCodec.PixelFormat);
            Assert.Equal(64u, video.VideoCodec.Width);
            Assert.Equal(48u, video.VideoCodec.CodedHeight);
            Assert.Equal(Start.AddMilliseconds(80), Utc(video.Coordinates));
        }

        [Fact]
        public void TheIndexReaderGivesEachStreamsEntriesWhichPointAtTheirMessages()
        {
            WriteRecording();

            // One signal per stream, named after it and enumerating that stream's index entries.
            var signals = IndexFileReaderFactory.GetReaderForRecording(new Folder(Recording)).ReadEntries();
            Assert.Equal(new[] { "cam1", "gps" }, signals.Select(x => x.Name).OrderBy(x => x));

            var entries = signals.Single(x => x.Name == "cam1").Cast<ProtobufIndexEntry>().ToList();
            Assert.Equal(3, entries.Count);
            // cam1's first message was written after a gps message yet starts at offset 0, so
            // offsets count within each stream's own data file.
            Assert.Equal(0, entries[0].Offset);
            // GrabberStamp is the UTC time of message 1, Start + 40 ms.
            Assert.Equal(Start.AddMilliseconds(40), entries[1].GrabberStamp);

            // the index keeps the data's codec and coordinates, but not the image itself
            var indexed = (IVideo)entries[1].Message.Data.Single();
            Assert.Null(indexed.Data);
            Assert.Equal(VideoCodecType.MJPEG, indexed.VideoCodec.Codec);
            Assert.Equal(Start.AddMilliseconds(40), Utc(indexed.Coordinates));

            // Read takes an index entry and returns the full message at its offset, including the
            // image bytes the indexed copy lacks.
            using (var reader = Stream("cam1").CreateReader())
                Assert.Equal(Frame(1), ((IVideo)reader.Read(entries[1]).Data.Single()).Data);
        }

        [Fact]
        public void CodecAndPixelFormatNumbersThatHaveNoNamePassThrough()
        {
            // FFmpeg's H.264 and NV12 numbers
            WriteRecording((VideoCodecType)27, (PixelFormatType)25);

            // The numbers have no named enum member, yet they are stored and read back unchanged.
            var codec = ((IVideo)ReadAll(Stream("cam1"))[0].Data.Single()).VideoCodec;
            Assert.Equal(27, (int)codec.Codec);
            Assert.Equal(25, (int)codec.PixelFormat);
        }

        [Fact]
        public void ATruncatedDataFileReadsUpToTheCutAndThenFails()
        {
            WriteRecording();
            // Cutting 5 bytes off gps.dat damages only the last of its three messages.
            var dat = Path.Combine(Recording, "gps.dat");
            using (var file = File.Open(dat, FileMode.Open))
                file.SetLength(file.Length - 5);

            using (var reader = Stream("gps").CreateReader())
            {
                Assert.NotNull(reader.ReadNext());
                Assert.NotNull(reader.ReadNext());
                // A cut message throws EndOfStreamException, whereas a clean end returns null.
                Assert.Throws<EndOfStreamException>(() => reader.ReadNext());
            }
        }

        [Fact]
        public void AStreamWithoutItsIndexIsLeftOutOfTheIndexAndWithoutAnyTheFolderIsNoRecording()
        {
            WriteRecording();
            // gps.dat stays in place; only its index goes.
            File.Delete(Path.Combine(Recording, "gps.idx"));

            Assert.Equal(new[] { "cam1" }, IndexFileReaderFactory.GetReaderForRecording(new Folder(Recording)).ReadEntries().Select(x => x.Name));
            // its data is still read from the .dat
            Assert.Equal(3, ReadAll(Stream("gps")).Count);

            File.Delete(Path.Combine(Recording, "cam1.idx"));
            // Once no .idx file is left, the index reader factory throws ArgumentException, and
            // the streams factory reports no streams even though both .dat files remain.
            Assert.Throws<ArgumentException>(() => IndexFileReaderFactory.GetReaderForRecording(new Folder(Recording)));
            Assert.Empty(RecordingStreamsFactory.GetRecordingStreams(new Folder(Recording)));
        }

        [Fact]
        public void ForExistingReopensTheRecording()
        {
            WriteRecording();

            // ForExisting takes the recording's full path and gives back its parent directory and
            // recording name.
            using (var writer = RecordingWriter.ForExisting(Recording))
            {
                Assert.Equal(_parent, writer.ParentDirectory);
                Assert.Equal("rec", writer.RecordingName);
            }
        }

        [Fact]
        public void ALegacyIndexTakesItsLadybugEntriesFromTheLadybugIndex()
        {
            // Builds an old-format recording by hand: a main index.hrs, a separate LadyBugIndex,
            // and empty data files named after each device.
            Directory.CreateDirectory(Recording);
            // Serializes one SerializableIndexEntry per device; entry i gets offset i and the
            // stamp Start + 40·i ms.
            void Write(string file, params string[] devices)
            {
                using (var stream = File.Create(Path.Combine(Recording, file)))
                    for (int i = 0; i < devices.Length; i++)
                        new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream,
                            new Telviren.SDK.Data.Types.SerializableIndexEntry { device = devices[i], stamp = Start.AddMilliseconds(40 * i), offset = i });
            }
            // index.hrs holds cam1 at offset 0 and LadyBug at offset 1, while LadyBugIndex holds
            // LadyBug twice, at offsets 0 and 1.
            Write("index.hrs", "cam1", "LadyBug");
            Write("LadyBugIndex", "LadyBug", "LadyBug");
            File.WriteAllBytes(Path.Combine(Recording, "cam1"), new byte[0]);
            File.WriteAllBytes(Path.Combine(Recording, "LadyBug"), new byte[0]);

            var signals = IndexFileReaderFactory.GetReaderForRecording(new Folder(Recording)).ReadEntries();
            // cam1 keeps its single entry from index.hrs. The LadyBug entries are the two from
            // LadyBugIndex, not the lone offset 1 from index.hrs.
            Assert.Equal(new[] { 0L }, signals.Single(x => x.Name == "cam1").Select(x => x.Offset));
            Assert.Equal(new[] { 0L, 1 }, signals.Single(x => x.Name == "LadyBug").Select(x => x.Offset));

            // Outside the SDK only the framework's value types are bound: a Guid, as codecs hold
            // one, is read, any other type that a file names is refused.
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new Telviren.SDK.Data.FileFormat.Legacy.NewNamespaceSerializationBinder() };
            // Three objects are written in a row: a Guid, an SDK stream description, and a
            // StringBuilder.
            using (var stream = new MemoryStream())
            {
                var guid = Guid.NewGuid();
                formatter.Serialize(stream, guid);
                formatter.Serialize(stream, new Telviren.SDK.Data.Types.SerializebleStream { codec = new Telviren.SDK.Data.Types.Codec { width = 640 } });
                formatter.Serialize(stream, new System.Text.StringBuilder("text"));
                // Rewinding lets the objects be read back in the order they were written.
                stream.Position = 0;
                Assert.Equal(guid, formatter.Deserialize(stream));
                // Of the SDK's types named Codec, a video stream's is the legacy data type.
                Assert.Equal(640, ((Telviren.SDK.Data.Types.SerializebleStream)formatter.Deserialize(stream)).codec.Width);
                // The third object, the StringBuilder, is refused with SerializationException.
                Assert.Throws<System.Runtime.Serialization.SerializationException>(() => formatter.Deserialize(stream));
            }
        }

        /// <summary>
        /// A recording folder, as RecordingInfo.FromDirectory describes one.
        /// </summary>
        class Folder : IRecordingInfo
        {
            /// <summary>
            /// Describes a plain folder recording with no frames.xml, setup file or camera server
            /// configuration; Path is the recording folder itself.
            /// </summary>
            public Folder(string path) { Path = path; }
            public string Path { get; }
            public bool isFile => false;
            public string FileExtension => "";
            public bool HasFramesXml => false;
            public string FramesXmlPath => System.IO.Path.Combine(Path, "frames.xml");
            public bool HasSetupFile => false;
            public ICameraServerConfiguration CameraServerConfiguration => null;
        }
    }
}
