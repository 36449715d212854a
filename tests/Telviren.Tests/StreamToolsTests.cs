/*
 * Runs the StreamTools program in a child process, one test per operation, and checks its exit
 * code, its standard output and the files it writes. Each test writes its input recordings with
 * RecordingWriter into its own temporary parent folder. The constructor creates that folder and
 * Dispose removes it with all its contents. Run starts the program, and WriteRecording and
 * LadybugImage build inputs. ReadAll, ReadDat and Utc read results back, either through the SDK's
 * stream readers or directly as length-prefixed protobuf records.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ProtoBuf;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Decoding.Interfaces.Media;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Messages.Data;
using Telviren.SDK.Messages;
using Telviren.SDK.Messages.Coordinates;
using Telviren.SDK.ProtocolBuffers;
using Xunit;

namespace Telviren.Tests
{
    // Runs StreamTools.exe under mono, through its Main, on recordings written with the SDK's RecordingWriter.
    public class StreamToolsTests : IDisposable
    {
        /// <summary>
        /// UTC time of the first message; WriteRecording stamps message i at start + i seconds.
        /// </summary>
        static readonly DateTime Start = new DateTime(2020, 5, 4, 12, 35, 19, DateTimeKind.Utc);

        /// <summary>
        /// A unique folder per test instance, so the tools' output never mixes with another test's.
        /// </summary>
        readonly string _parent = Path.Combine(Path.GetTempPath(), "st-" + Guid.NewGuid().ToString("N"));
        readonly MessageFactory _factory = new MessageFactory();

        public StreamToolsTests() { Directory.CreateDirectory(_parent); }

        public void Dispose() { Directory.Delete(_parent, true); }

        /// <summary>
        /// Wraps each argument in quotes so that paths with spaces stay one argument. Returns the
        /// exit code together with everything written to standard output.
        /// </summary>
        static (int code, string output) Run(params string[] args)
        {
            // StreamTools.exe is looked for in the same folder as the test assembly.
            var exe = Path.Combine(Path.GetDirectoryName(typeof(StreamToolsTests).Assembly.Location), "StreamTools.exe");
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(x => "\"" + x + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(info))
            {
                // Both pipes are read asynchronously before waiting, since a child that fills an
                // unread pipe blocks and never exits. Standard error is drained and thrown away.
                var output = process.StandardOutput.ReadToEndAsync();
                process.StandardError.ReadToEndAsync();
                // After 120000 ms, two minutes, the process is killed and the test fails with
                // TimeoutException.
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                    throw new TimeoutException("StreamTools did not finish");
                }
                // Result waits for the rest of standard output, which is complete once the process
                // has exited.
                return (process.ExitCode, output.Result);
            }
        }

        /// <summary>
        /// "gps" NMEA fixes 0.01' further north each second, and "cam1" JPEG frames whose PTS grows
        /// by 4000000 (40 once ProsilicaFix divides it by 100000), by 21200000 more at ptsJumpAt;
        /// both stamped with the same UTC times.
        /// </summary>
        string WriteRecording(string name, DateTime start, int count, int ptsJumpAt = -1)
        {
            using (var writer = new RecordingWriter(_parent, name))
            {
                for (int i = 0; i < count; i++)
                {
                    // Messages come one second apart. The 40-per-frame PTS steps are independent
                    // of these UTC stamps.
                    var time = start.AddSeconds(i);

                    IMessage fix = _factory.GetMessage("gps");
                    fix.Coordinates.Add(_factory.GetUTCTimeCoordinate(time));
                    // Latitude minutes grow by 0.01 per message; message 2, for example, gets
                    // 5222.020.
                    fix.Coordinates.Add(new GeographicCoordinate(Gga(time, 5222.0 + 0.01 * i), false));
                    Assert.True(writer.Write("gps", fix));

                    var video = _factory.GetVideo("cam1", Frame(i), _factory.GetRational(1, 25), true,
                        _factory.GetVideoCodec(VideoCodecType.MJPEG, PixelFormatType.YUV422P, 64, 48, 64, 48));
                    _factory.AddCoordinateToData(video, _factory.GetUTCTimeCoordinate(time));
                    // PTS is 4000000·i, plus 21200000 from ptsJumpAt on. With ptsJumpAt 1803,
                    // frame 1802 has 7208000000 (72080 after division by 100000) and frame 1803
                    // has 7233200000 (72332), a step of 252.
                    ulong pts = 4000000UL * (ulong)i + (ptsJumpAt >= 0 && i >= ptsJumpAt ? 21200000UL : 0);
                    _factory.AddCoordinateToData(video, _factory.GetPtsTimeCoordinate(false, pts));
                    _factory.AddStreamIndicesToData(video, "1");
                    IMessage image = _factory.GetMessage("cam1");
                    image.Data.Add(video);
                    image.Coordinates.Add(_factory.GetUTCTimeCoordinate(time));
                    Assert.True(writer.Write("cam1", image));
                }
            }
            return Path.Combine(_parent, name);
        }

        /// <summary>
        /// Builds a GGA sentence for the given time and latitude minutes, always north, with a
        /// fixed east longitude. The time is formatted HHmmss and the latitude 0000.000, using the
        /// invariant culture so the decimal point is a dot.
        /// </summary>
        static string Gga(DateTime time, double latitudeMinutes)
        {
            var body = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "GPGGA,{0:HHmmss},{1:0000.000},N,00454.000,E,1,08,0.9,21.4,M,46.0,M,,", time, latitudeMinutes);
            // The NMEA checksum is the XOR of every character between '$' and '*', written as two
            // upper-case hex digits.
            return "$" + body + "*" + body.Aggregate(0, (c, x) => c ^ x).ToString("X2");
        }

        static byte[] Frame(int i) => new byte[] { 0xFF, 0xD8, (byte)i, 1, 2, 3, 0xFF, 0xD9 };

        /// <summary>
        /// Opens the recording through RecordingInfo.FromDirectory, picks the named stream, and
        /// reads until ReadNext returns null.
        /// </summary>
        static List<IMessage> ReadAll(string recording, string stream)
        {
            var result = new List<IMessage>();
            using (var reader = RecordingStreamsFactory.GetRecordingStreams(RecordingInfo.FromDirectory(new DirectoryInfo(recording))).Single(x => x.Name == stream).CreateReader())
            {
                IMessage message;
                while ((message = reader.ReadNext()) != null)
                    result.Add(message);
            }
            return result;
        }

        /// <summary>
        /// Reads a data file directly as BaseType protobuf records, each preceded by a fixed 32-bit
        /// length, until the position reaches the file's end. Files the tools write can be checked
        /// this way without going through a recording.
        /// </summary>
        static List<BaseType> ReadDat(string path)
        {
            var result = new List<BaseType>();
            using (var file = File.OpenRead(path))
                while (file.Position < file.Length)
                    result.Add(Serializer.DeserializeWithLengthPrefix<BaseType>(file, PrefixStyle.Fixed32));
            return result;
        }

        static DateTime Utc(IMessage message) => message.Coordinates.OfType<IUTCTimeCoordinate>().Single().UtcDateTime;

        [Fact]
        public void SampleCopiesAPercentageAndATimeRangeOfEveryStreamIntoANewRecording()
        {
            var rec = WriteRecording("rec", Start, 10);
            // Range times are passed as local wall-clock times, HH:mm:ss.
            string Local(int second) => Start.AddSeconds(second).ToLocalTime().ToString("HH:mm:ss");
            var output = Path.Combine(_parent, "sample");

            // 40% of the 20 entries ends at the 9th, the fix of second 4; ranges end before their end time
            var (code, _) = Run("Sample", rec, output, "0%-40%", Local(7) + "-" + Local(9));

            Assert.Equal(0, code);
            // Both selections are kept: the percentage gives seconds 0 to 3 and the time range 7
            // to 9 gives 7 and 8, with nothing of second 9.
            var seconds = new[] { 0, 1, 2, 3, 7, 8 };
            Assert.Equal(seconds.Select(x => Start.AddSeconds(x)), ReadAll(output, "gps").Select(Utc));
            // The cam1 frames are matched by their bytes, for the same seconds as the fixes.
            Assert.Equal(seconds.Select(Frame), ReadAll(output, "cam1").Select(x => ((IVideo)x.Data.Single()).Data));
        }

        [Fact]
        public void MergeJoinsTheStreamOfEverySubfolderInTimeOrderWithAnIndexThatPointsAtIt()
        {
            // Capital letters, as in the SDK's default recording names.
            WriteRecording("Recording2020-05-04_12-35-24", Start.AddSeconds(3), 3);
            // The two recordings cover seconds 3 to 5 and 0 to 2, so together they give 0 to 5
            // without overlap; the later one is written first.
            WriteRecording("Recording2020-05-04_12-35-19", Start, 3);
            // The output folder sits under the same parent that Merge scans, next to the
            // recordings.
            var output = Directory.CreateDirectory(Path.Combine(_parent, "Out")).FullName;
            // A subfolder without a gps stream must not stop the merge.
            Directory.CreateDirectory(Path.Combine(_parent, "empty"));

            // Arguments are the stream name, the folder whose subfolders are merged, and the
            // output folder.
            var (code, _) = Run("Merge", "gps", _parent, output);

            Assert.Equal(0, code);
            var fixes = ReadAll(output, "gps");
            Assert.Equal(Enumerable.Range(0, 6).Select(x => Start.AddSeconds(x)), fixes.Select(Utc));
            // The merged index has a single signal, and its stamps match the merged fixes one by
            // one.
            var entries = IndexFileReaderFactory.GetReaderForRecording(RecordingInfo.FromDirectory(new DirectoryInfo(output))).ReadEntries().Single().ToList();
            Assert.Equal(fixes.Select(Utc), entries.Select(x => x.GrabberStamp));
            // Reading entry 4 through the index returns the fix of second 4, so the index's
            // offsets point into the merged data file.
            using (var reader = RecordingStreamsFactory.GetRecordingStreams(RecordingInfo.FromDirectory(new DirectoryInfo(output))).Single().CreateReader())
                Assert.Equal(Start.AddSeconds(4), Utc(reader.Read(entries[4])));
        }

        [Fact]
        public void MergeRefusesRecordingsWhoseTimesInterleave()
        {
            WriteRecording("a", Start, 3);
            // b covers seconds 1 to 3 and a covers 0 to 2, so their times overlap.
            WriteRecording("b", Start.AddSeconds(1), 3);
            var output = Directory.CreateDirectory(Path.Combine(_parent, "out")).FullName;

            var (code, _) = Run("Merge", "gps", _parent, output);

            Assert.NotEqual(0, code);
            // On refusal no index file is left in the output folder.
            Assert.False(File.Exists(Path.Combine(output, "gps.idx")));
        }

        [Fact]
        public void ChangeStreamIndexWritesACopyWhoseDataCarryTheNewIndex()
        {
            var rec = WriteRecording("rec", Start, 3);

            // Arguments are a data file and the new stream index. The copy lands beside the
            // original under the stream name with the index appended: cam1 and 7 give cam17.dat.
            var (code, _) = Run("ChangeStreamIndex", Path.Combine(rec, "cam1.dat"), "7");

            Assert.Equal(0, code);
            var copy = ReadDat(Path.Combine(rec, "cam17.dat"));
            Assert.All(copy, x => Assert.Equal(new[] { "7" }, x.Data.Single().StreamIndices));
            // The payload bytes are copied unchanged; only the stream indices differ.
            Assert.Equal(ReadDat(Path.Combine(rec, "cam1.dat")).Select(x => x.Data[0].Buffer), copy.Select(x => x.Data[0].Buffer));
        }

        [Fact]
        public void ChangeStreamIndexCopiesEveryRecordOfAStreamWithoutData()
        {
            var rec = WriteRecording("rec", Start, 3);

            // gps records carry no data blocks, yet all three are copied.
            var (code, _) = Run("ChangeStreamIndex", Path.Combine(rec, "gps.dat"), "7");

            Assert.Equal(0, code);
            Assert.Equal(3, ReadDat(Path.Combine(rec, "gps7.dat")).Count);
        }

        [Fact]
        public void SequenceDataBlocksSplitsEachDataBlockIntoAFileNamedAfterItsStreamIndex()
        {
            // Each cams message carries two video blocks with stream indices "1" and "2", holding
            // Frame(10·i + index); message 2's block "2", for example, is Frame(22).
            using (var writer = new RecordingWriter(_parent, "rec"))
                for (int i = 0; i < 3; i++)
                {
                    IMessage message = _factory.GetMessage("cams");
                    message.Coordinates.Add(_factory.GetUTCTimeCoordinate(Start.AddSeconds(i)));
                    foreach (var index in new[] { "1", "2" })
                    {
                        var video = _factory.GetVideo("cams", Frame(10 * i + int.Parse(index)), _factory.GetRational(1, 25), true,
                            _factory.GetVideoCodec(VideoCodecType.MJPEG, PixelFormatType.YUV422P, 64, 48, 64, 48));
                        _factory.AddStreamIndicesToData(video, index);
                        message.Data.Add(video);
                    }
                    Assert.True(writer.Write("cams", message));
                }
            var rec = Path.Combine(_parent, "rec");

            var (code, _) = Run("SequenceDataBlocks", Path.Combine(rec, "cams.dat"));

            Assert.Equal(0, code);
            foreach (var index in new[] { 1, 2 })
            {
                // Each index gets its own file, cams_1.dat or cams_2.dat, holding that index's
                // block from every message in order.
                var blocks = ReadDat(Path.Combine(rec, "cams_" + index + ".dat"));
                Assert.Equal(new[] { 0, 1, 2 }.Select(i => Frame(10 * i + index)), blocks.Select(x => x.Data.Single().Buffer));
                Assert.All(blocks, x => Assert.Equal(index.ToString(), x.Data.Single().StreamIndices.Single()));
            }
        }

        [Fact]
        public void DumpDataWritesEachPayloadToItsOwnFileUpToTheCountOrAllIntoOneBinFile()
        {
            var rec = WriteRecording("rec", Start, 3);
            var dat = Path.Combine(rec, "cam1.dat");

            // With an extension and a count of 2, only the first two payloads are written, each to
            // dump/cam1_n.jpg.
            Assert.Equal(0, Run("DumpData", dat, "jpg", "2").code);
            Assert.Equal(new[] { "cam1_0.jpg", "cam1_1.jpg" }, Directory.GetFiles(Path.Combine(rec, "dump")).Select(Path.GetFileName).OrderBy(x => x));
            Assert.Equal(Frame(1), File.ReadAllBytes(Path.Combine(rec, "dump", "cam1_1.jpg")));

            // Without extension or count, all payloads are appended in order into cam1.bin, next
            // to the recording folder's data.
            Assert.Equal(0, Run("DumpData", dat).code);
            Assert.Equal(Enumerable.Range(0, 3).SelectMany(Frame), File.ReadAllBytes(Path.Combine(rec, "cam1.bin")));
        }

        /// <summary>
        /// A Ladybug5+ JPEG8 image: the 1024-byte header, then 24 tiles of 8 bytes whose big-endian
        /// offsets and sizes stand from byte 832 on; the tile "missing" has size 0.
        /// </summary>
        static byte[] LadybugImage(uint sequence, int missing)
        {
            // A 1024-byte header plus 24 tiles of 8 bytes, 1216 bytes in all.
            var image = new byte[1024 + 24 * 8];
            // Writes value most significant byte first; 7, for example, becomes 00 00 00 07.
            void BigEndian(int at, uint value) { for (int b = 0; b < 4; b++) image[at + b] = (byte)(value >> (24 - 8 * b)); }
            // The sequence number sits at byte 32 of the header.
            BigEndian(32, sequence);
            for (int tile = 0; tile < 24; tile++)
            {
                // Tile t starts at 1024 + 8·t, straight after the header, and has size 8, except
                // the missing tile, whose size is 0.
                BigEndian(832 + 8 * tile, (uint)(1024 + 8 * tile));
                BigEndian(836 + 8 * tile, tile == missing ? 0u : 8u);
                // Each tile's bytes hold its own number, so that tiles can be recognized after the
                // fix.
                for (int b = 0; b < 8; b++) image[1024 + 8 * tile + b] = (byte)tile;
            }
            return image;
        }

        [Fact]
        public void FixLadybugImageTooSmallFillsTheMissingTilesWithTheEmbeddedJpegAndListsTheFrame()
        {
            using (var writer = new RecordingWriter(_parent, "rec"))
                for (int i = 0; i < 3; i++)
                {
                    // All frames share one JPEG8 codec description.
                    var codec = _factory.GetVideoCodec((int)Telviren.SDK.Decoding.Ladybug.LadybugDataFormat.JPEG8, false, 0, 12, 1232, 1024, 2464, 2048, null, null);
                    // Frame i has sequence 6 + i, and only frame 1, sequence 7, lacks a tile (tile
                    // 5).
                    var video = _factory.GetVideo("ladybug", LadybugImage(6u + (uint)i, i == 1 ? 5 : -1), _factory.GetRational(1, 25), true, codec);
                    IMessage message = _factory.GetMessage("ladybug");
                    message.Coordinates.Add(_factory.GetUTCTimeCoordinate(Start.AddSeconds(i)));
                    message.Data.Add(video);
                    // the last block holds two frames
                    if (i == 2)
                        message.Data.Add(_factory.GetVideo("ladybug", LadybugImage(9, -1), _factory.GetRational(1, 25), true, codec));
                    Assert.True(writer.Write("ladybug", message));
                }
            var rec = Path.Combine(_parent, "rec");

            // Arguments are the folder that holds the recording and the word "embedded".
            var (code, output) = Run("FixLadybugImageTooSmall", _parent, "embedded");

            Assert.Equal(0, code);
            Assert.Contains("Invalid frame 1 Id 7 Indices 5 6 7", output);
            // The CSV has a header and one row: the data file, frame 1, sequence id 7 and an
            // amount of 19.
            Assert.Equal(new[] { "filename;frame;seq_id;amount", Path.Combine(rec, "ladybug.dat") + ";1;7;19" },
                File.ReadAllLines(Path.Combine(_parent, "ladybug_image_too_small_test.csv")));

            var jpeg = ReadResource("StreamTools.Resources.1232x1024_8.jpg");
            // The fixed copy is written to a fix subfolder and keeps three blocks, the last still
            // with two frames.
            var blocks = ReadDat(Path.Combine(rec, "fix", "ladybug.dat"));
            Assert.Equal(3, blocks.Count);
            Assert.Equal(2, blocks[2].Data.Count);
            var fixedFrames = blocks.Take(2).Select(x => x.Data.Single().Buffer).ToList();
            // Frame 0 had no missing tile and comes through byte for byte.
            Assert.Equal(LadybugImage(6, -1), fixedFrames[0]);
            var image = fixedFrames[1];
            uint BigEndianAt(int at) => (uint)(image[at] << 24 | image[at + 1] << 16 | image[at + 2] << 8 | image[at + 3]);
            // Tile 23, the last table entry, now gives the size of the embedded JPEG resource, and
            // its offset points at that JPEG's bytes.
            Assert.Equal((uint)jpeg.Length, BigEndianAt(836 + 8 * 23));
            Assert.Equal(jpeg, image.Skip((int)BigEndianAt(832 + 8 * 23)).ToArray());
            // Tiles 0 to 4, before the missing one, keep their bytes.
            Assert.Equal(LadybugImage(7, 5).Skip(1024).Take(5 * 8), image.Skip(1024).Take(5 * 8));
        }

        /// <summary>
        /// Loads the StreamTools assembly by name and copies one of its embedded resources into a
        /// byte array.
        /// </summary>
        static byte[] ReadResource(string name)
        {
            using (var stream = System.Reflection.Assembly.Load("StreamTools").GetManifestResourceStream(name))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        [Fact]
        public void DistancesWritesTheStepBetweenEachPairOfFramesAsAMatlabVector()
        {
            // Five fixes, one second apart, give four steps.
            var rec = WriteRecording("rec", Start, 5);
            var outfile = Path.Combine(_parent, "distances.m");

            Assert.Equal(0, Run("distances", rec, outfile).code);

            var text = File.ReadAllText(outfile);
            Assert.StartsWith("distance = [", text);
            Assert.EndsWith(" ];", text);
            // 0.01 minute of latitude
            var steps = text.Substring(12, text.Length - 15).Split(' ').Select(double.Parse).ToList();
            Assert.Equal(4, steps.Count);
            // A minute of latitude is about 1853 m here, so each 0.01-minute step comes to about
            // 18.53 m.
            Assert.All(steps, x => Assert.Equal(18.53, x, 2));
        }

        [Fact]
        public void DistancesWithAForwardFrameShiftMovesEachImageOnAndLeavesOneImageAFrame()
        {
            // The frames come every half second, so a shift of 2 frames moves each image a second on.
            var rec = WriteRecording("rec", Start, 5);
            // build.txt asks for the cam1 images to be shifted 2 frames forward.
            File.WriteAllText(Path.Combine(rec, "build.txt"), "frameshift cam1 2\n");

            Assert.Equal(0, Run("distances", rec, Path.Combine(_parent, "distances.m")).code);

            // The tool writes frames.xml into the recording, and its path comes from
            // RecordingInfo.
            var set = new FramesDataSet();
            set.ReadXml(RecordingInfo.FromDirectory(new DirectoryInfo(rec)).FramesXmlPath);
            // the first image's frame is left without one and goes; the last image has no frame left to move to
            var offsets = IndexFileReaderFactory.GetReaderForRecording(RecordingInfo.FromDirectory(new DirectoryInfo(rec))).ReadEntries()
                .Single(x => x.Name == "cam1").Select(x => x.Offset).Take(4);
            // Of five locations, four are left.
            Assert.Equal(4, set.Location.Count);
            // In location order, each location's image points at one of the first four cam1
            // entries, in the same order.
            Assert.Equal(offsets, set.Location.Select(l => set.Image.Single(x => x.Location == l.GUID).Offset));
        }

        [Fact]
        public void CoordinatesPrintsTheEntriesOfAllStreamsInTimeOrderWithTheirNmea()
        {
            var rec = WriteRecording("rec", Start, 3);

            var (code, output) = Run("coordinates", rec);

            Assert.Equal(0, code);
            // Three gps lines and three cam1 lines.
            var lines = output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(6, lines.Length);
            var fixes = lines.Where(x => x.Contains(" gps\t")).ToList();
            // A gps line is the local time, then " 0 ", the stream name, a tab and the message's
            // GGA sentence.
            Assert.Equal(Enumerable.Range(0, 3).Select(i => Start.AddSeconds(i).ToLocalTime() + " 0 gps\t" + Gga(Start.AddSeconds(i), 5222.0 + 0.01 * i)), fixes);
            // Sorting the lines by their time part leaves them as printed, so the streams come out
            // in time order.
            Assert.Equal(lines.OrderBy(x => DateTime.Parse(x.Substring(0, x.LastIndexOf(" 0 ")))), lines);
        }

        [Fact]
        public void ProsilicaFixReportsAJumpOf252InThePtsFromFrame1800On()
        {
            // 1805 frames, with the PTS jump from frame 1803 on.
            var rec = WriteRecording("rec", Start, 1805, 1803);

            var (code, output) = Run("ProsilicaFix", rec);

            Assert.Equal(0, code);
            // Output starts at frame 1800, stamped 1800 s after Start in local time, with one
            // entry.
            Assert.StartsWith("Frame 1800 " + Start.AddSeconds(1800).ToLocalTime().TimeOfDay + " (1 entries)", output);
            // Frame 1800's PTS is 4000000·1800 / 100000 = 72000.
            Assert.Contains("\t\tPTS: 72000 (delta = 0)", output);
            Assert.Contains("\t\tPTS: 72332 (delta = 252)\nPROBLEM AT 1803\n", output);
            // Only one frame, 1803, is reported as a problem.
            Assert.Single(output.Split('\n'), x => x.StartsWith("PROBLEM"));
        }

        [Fact]
        public void AnUnknownOrMissingOperationListsTheOperations()
        {
            // The listing answers with exit code 1 for both cases below.
            const string List = "Operations: ChangeStreamIndex, coordinates, distances, DumpData, FixLadybugImageTooSmall, Merge, ProsilicaFix, Sample, SequenceDataBlocks\n";
            // Operation names are matched case by case, so "merge" is unknown.
            Assert.Equal((1, List), Run("merge"));
            Assert.Equal((1, List), Run());
        }

        [Fact]
        public void TooFewArgumentsPrintTheOperationsUsage()
        {
            // Merge needs three arguments, and only two are given here.
            var (code, output) = Run("Merge", "gps", _parent);

            Assert.Equal(1, code);
            Assert.Equal("Usage: Merge <stream name> <input directory> <output directory>\n", output);
            // No output of any kind is created under the parent folder.
            Assert.Empty(Directory.GetFileSystemEntries(_parent));
        }
    }
}
