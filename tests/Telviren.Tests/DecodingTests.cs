using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Telviren.SDK.Decoding.Ladybug;
using Telviren.SDK.Encoding;
using Telviren.SDK.GenericExtensionMethods;
using Telviren.SDK.Imaging;
using Xunit;
using JpegEncoder = Telviren.SDK.Encoding.LibJpegTurbo.Encoder;

namespace Telviren.Tests
{
    public class DecodingTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "decoding-" + Guid.NewGuid().ToString("N"));

        public DecodingTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        // A bitmap whose colour changes across and down, so that position errors show.
        internal static Bitmap Pattern(int width, int height, int shift = 0)
        {
            var bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    bitmap.SetPixel(x, y, Color.FromArgb((x * 255 / width + shift) % 256, y * 255 / height, 128));
            return bitmap;
        }

        internal static double MeanDifference(Bitmap a, Bitmap b)
        {
            double sum = 0;
            for (int y = 0; y < a.Height; y++)
                for (int x = 0; x < a.Width; x++)
                {
                    Color p = a.GetPixel(x, y), q = b.GetPixel(x, y);
                    sum += Math.Abs(p.R - q.R) + Math.Abs(p.G - q.G) + Math.Abs(p.B - q.B);
                }
            return sum / (3.0 * a.Width * a.Height);
        }

        internal static string Run(string program, string arguments)
        {
            var info = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, program + " " + arguments + ": " + error);
                return output.Trim();
            }
        }

        [Fact]
        public void EncoderWritesAJpegOfTheBitmapAtItsQuality()
        {
            using (var bitmap = Pattern(96, 64))
            using (var encoder = new JpegEncoder())
            {
                byte[] best = encoder.Encode(bitmap);
                encoder.SetQuality(10);
                byte[] rough = encoder.Encode(bitmap);

                Assert.True(rough.Length < best.Length);
                using (var decoded = new Bitmap(new MemoryStream(best)))
                {
                    Assert.Equal(bitmap.Size, decoded.Size);
                    Assert.True(MeanDifference(bitmap, decoded) < 3);
                }
            }
        }

        [Fact]
        public void VideoWriterWritesAnMp4ThatFfprobeReadsBack()
        {
            string file = Path.Combine(_dir, "clip.mp4");
            using (var writer = new VideoWriter())
            {
                writer.Open(file, 64, 48, 10, VideoCodec.MPEG4, 400000);
                Assert.True(writer.IsOpen);
                for (int i = 0; i < 12; i++)
                    using (var frame = Pattern(64, 48, i * 20))
                        writer.WriteVideoFrame(frame);
                writer.Close();
                Assert.False(writer.IsOpen);
            }

            Assert.Equal("mpeg4,64,48,12", Run("ffprobe", "-v error -count_frames -select_streams v:0 -show_entries stream=codec_name,width,height,nb_read_frames -of csv=p=0 \"" + file + "\""));
        }

        [Fact]
        public void VideoWriterFillsAGapInTheTimesWithThePreviousFrameAndRefusesAnotherSize()
        {
            string file = Path.Combine(_dir, "gap.avi");
            using (var writer = new VideoWriter())
            using (var first = Pattern(32, 32))
            using (var second = Pattern(32, 32, 128))
            using (var wrongSize = Pattern(16, 16))
            {
                writer.Open(file, 32, 32, 10, VideoCodec.MPEG4, 200000);
                writer.WriteVideoFrame(first, TimeSpan.Zero);
                writer.WriteVideoFrame(second, TimeSpan.FromSeconds(0.5));
                Assert.Throws<ArgumentException>(() => writer.WriteVideoFrame(wrongSize));
                writer.Close();
            }

            Assert.Equal("6", Run("ffprobe", "-v error -count_frames -select_streams v:0 -show_entries stream=nb_read_frames -of csv=p=0 \"" + file + "\""));
        }

        [Fact]
        public void H264ClipMadeByFfmpegIsDecodedPacketByPacket()
        {
            string clip = Path.Combine(_dir, "clip.h264");
            Run("ffmpeg", "-v error -f lavfi -i testsrc=size=64x48:rate=10 -frames:v 8 -c:v libx264 -g 4 -bf 0 -pix_fmt yuv420p -bsf:v h264_metadata=aud=insert -f h264 \"" + clip + "\"");
            List<byte[]> packets = SplitAtAccessUnitDelimiters(File.ReadAllBytes(clip));
            Assert.Equal(8, packets.Count);

            var frames = new List<byte[]>();
            using (var decoder = new FFMpegDecoderWrapper.Decoder(3))
            {
                decoder.setCodec(27 /* H.264 */, 64, 48, 0 /* YUV 4:2:0 */, null, 0, 0, 0, 64, 48);
                for (int i = 0; i < packets.Count; i++)
                {
                    Assert.True(decoder.addDataPacket(packets[i], (uint)packets[i].Length, i, i % 4 == 0));
                    var frame = new byte[decoder.getDecodedFrameSize()];
                    Marshal.Copy(decoder.getDecodedFrame(), frame, 0, frame.Length);
                    frames.Add(frame);
                }
                Assert.False(decoder.addDataPacket(new byte[] { 1, 2, 3, 4 }, 4, 9, false));
            }

            // ffmpeg's own decoding of the clip, in the same 24-bit BGR rows; the last frame is compared.
            string raw = Path.Combine(_dir, "clip.bgr");
            Run("ffmpeg", "-v error -i \"" + clip + "\" -f rawvideo -pix_fmt bgr24 \"" + raw + "\"");
            byte[] expected = File.ReadAllBytes(raw).Skip(7 * 64 * 48 * 3).ToArray();
            Assert.Equal(expected.Length, frames[7].Length);
            Assert.True(expected.Zip(frames[7], (a, b) => Math.Abs(a - b)).Average() < 4);
            Assert.True(frames[0].Zip(frames[7], (a, b) => Math.Abs(a - b)).Average() > 4);
        }

        private static List<byte[]> SplitAtAccessUnitDelimiters(byte[] stream)
        {
            var starts = new List<int>();
            for (int i = 0; i + 4 < stream.Length; i++)
                if (stream[i] == 0 && stream[i + 1] == 0 && stream[i + 2] == 0 && stream[i + 3] == 1 && (stream[i + 4] & 0x1f) == 9)
                    starts.Add(i);
            starts.Add(stream.Length);
            return starts.Zip(starts.Skip(1), (a, b) => stream.Skip(a).Take(b - a).ToArray()).ToList();
        }

        [Fact]
        public void NormalizeStretchesTheGreyLevelsToTheFullRange()
        {
            using (var dull = new Bitmap(100, 50, PixelFormat.Format24bppRgb))
            {
                for (int y = 0; y < 50; y++)
                    for (int x = 0; x < 100; x++)
                        dull.SetPixel(x, y, Color.FromArgb(100 + x / 2, 100 + x / 2, 100 + x / 2));

                using (Bitmap normal = dull.Normalize())
                {
                    var levels = Enumerable.Range(0, 100).Select(x => (int)normal.GetPixel(x, 25).G).ToList();
                    Assert.True(levels.Min() <= 5 && levels.Max() >= 250, string.Join(",", levels));
                    Assert.Equal(levels.OrderBy(v => v), levels);
                }
            }
        }

        [Fact]
        public void OpeningAStreamTheLadybugLibraryCannotReadReportsItsError()
        {
            string notAStream = Path.Combine(_dir, "recording.pgr");
            File.WriteAllText(notAStream, "not a Ladybug stream");
            using (var stream = new LadybugStreamContext())
            {
                var missing = Assert.Throws<Exception>(() => stream.InitializeForReading(Path.Combine(_dir, "missing.pgr")));
                Assert.Equal(LadybugError.LADYBUG_COULD_NOT_OPEN_FILE.ToString(), missing.Message);
                var unreadable = Assert.Throws<Exception>(() => stream.InitializeForReading(notAStream));
                Assert.Equal(LadybugError.LADYBUG_INVALID_STREAM_FILE.ToString(), unreadable.Message);
                Assert.Equal(LadybugError.LADYBUG_STREAM_NOT_OPEN, Ladybug.GoToImage((IntPtr)stream, 0));
            }
        }

        [Fact]
        public void EachParallelExtRunsEveryItemOnThePoolInBatches()
        {
            var squares = Enumerable.Range(1, 17).EachParallelExt(i => i * i).OrderBy(v => v);
            Assert.Equal(Enumerable.Range(1, 17).Select(i => i * i), squares);
        }
    }
}
