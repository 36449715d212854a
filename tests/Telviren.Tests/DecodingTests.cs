/*
 * Tests the SDK's image decoding paths and helpers. Each decoding test builds an encoded image (a
 * JPEG of a pattern bitmap, a PNG file on disk, raw Bayer bytes, an H.264 clip that the ffmpeg
 * command line writes, or raw BGR24 bytes) and hands it to ImageDecoderFactory with a device name
 * and options. It then compares the decoded bitmap with the source through MeanDifference or with
 * exact pixels. The remaining tests cover marshalling of a Ladybug GSV record, OpenCV remapping,
 * grey-level normalization and EachParallelExt. Every test instance creates its own temporary
 * directory in the constructor and deletes it in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Telviren.SDK.Data;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Decoding;
using Telviren.SDK.Decoding.Codecs;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Decoding.Interfaces.Enumerations;
using Telviren.SDK.Decoding.Rectification;
using Telviren.SDK.GenericExtensionMethods;
using Telviren.SDK.Imaging;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Decoding;
using Xunit;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using SdkPixelFormat = Telviren.SDK.Data.Types.PixelFormat;

namespace Telviren.Tests
{
    public class DecodingTests : IDisposable
    {
        /// <summary>
        /// The "N" form of a fresh Guid makes the directory name unique per instance, so tests
        /// never share files.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "decoding-" + Guid.NewGuid().ToString("N"));

        public DecodingTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // The recursive delete also removes every file the test wrote there.
            Directory.Delete(_dir, true);
        }

        // A bitmap whose colour changes across and down, so that position errors show.
        internal static Bitmap Pattern(int width, int height)
        {
            // Red rises with x, green with y and blue stays at 128; integer division keeps
            // channels in 0..254, e.g. width 96 and x 95 give 95*255/96 = 252.
            var bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    bitmap.SetPixel(x, y, Color.FromArgb(x * 255 / width, y * 255 / height, 128));
            return bitmap;
        }

        /// <summary>
        /// Averages the absolute channel difference over every pixel of a, on the 0..255 scale; b
        /// must be at least a's size, since it is read at a's coordinates.
        /// </summary>
        internal static double MeanDifference(Bitmap a, Bitmap b)
        {
            double sum = 0;
            for (int y = 0; y < a.Height; y++)
                for (int x = 0; x < a.Width; x++)
                {
                    Color p = a.GetPixel(x, y), q = b.GetPixel(x, y);
                    sum += Math.Abs(p.R - q.R) + Math.Abs(p.G - q.G) + Math.Abs(p.B - q.B);
                }
            // A uniform difference of 6 in one channel gives 6N/(3N) = 2.
            return sum / (3.0 * a.Width * a.Height);
        }

        /// <summary>
        /// Runs a program, fails the test with its command line and standard error on a nonzero
        /// exit code, and returns its trimmed standard output.
        /// </summary>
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

        /// <summary>
        /// Single throws unless the decoder yields exactly one handle; callers keep using that
        /// handle after the decoder is disposed.
        /// </summary>
        private static IBitmapHandle DecodeOne(string device, EncodedImage image, IImageOptions options)
        {
            using (IImageDecoder decoder = ImageDecoderFactory.CreateDecoder(device, image, options))
            {
                return decoder.Decode(image).Single();
            }
        }

        [Fact]
        public void JpegComesBackThroughTheFactoryWithItsSizeAndPixels()
        {
            using (var bitmap = Pattern(96, 64))
            using (var jpeg = new MemoryStream())
            {
                bitmap.Save(jpeg, ImageFormat.Jpeg);
                var image = new EncodedImage { ImageData = jpeg.ToArray(), Codec = new JPEGCodec(), StreamIndices = new List<int> { 1 } };
                var options = new ImageOptions { Decoding = new DecodingOptions { JPEGDecoder = JPEGDecoderType.LibJpegTurbo } };
                using (IBitmapHandle decoded = DecodeOne("camera", image, options))
                {
                    Assert.Equal(96, decoded.Width);
                    Assert.Equal(64, decoded.Height);
                    // A mean difference under 3 allows for JPEG's loss while still catching
                    // shifted or swapped pixels.
                    Assert.True(MeanDifference(bitmap, decoded.Bitmap) < 3);
                }
            }
        }

        [Fact]
        public void PngInAnImageDirectoryGoesToTheBitmapDecoderWhateverTheJpegDecoder()
        {
            using (var bitmap = Pattern(32, 16))
            {
                bitmap.Save(Path.Combine(_dir, "frame.png"), ImageFormat.Png);
                // The image comes from a PNG file, so the LibJpegTurbo choice must not matter, and
                // PNG being lossless allows a bound under 1.
                var image = new Telviren.SDK.Data.FileFormat.FramesImageDirectory.FramesImageDirectoryEncodedImage(1, new FileInfo(Path.Combine(_dir, "frame.png")));
                var options = new ImageOptions { Decoding = new DecodingOptions { JPEGDecoder = JPEGDecoderType.LibJpegTurbo } };
                using (IImageDecoder decoder = ImageDecoderFactory.CreateDecoder("camera", image, options))
                using (IBitmapHandle decoded = decoder.Decode(image).Single())
                    Assert.True(MeanDifference(bitmap, decoded.Bitmap) < 1);
            }
        }

        [Fact]
        public void ALadybugGsvRecordIsReadWithItsSatellitesInline()
        {
            // The buffer takes the struct's marshalled size, which must be 428 bytes; the byte
            // offsets set here are the ones the three assertions read back.
            var record = new byte[Marshal.SizeOf(typeof(Telviren.SDK.Decoding.Ladybug.LadybugNMEAGPGSV))];
            record[3] = 2;
            record[4 + 6] = 17;
            record[364] = 1;
            // Pinning gives PtrToStructure a fixed address; the handle is freed in finally even
            // when an assertion fails.
            var handle = GCHandle.Alloc(record, GCHandleType.Pinned);
            try
            {
                var gsv = (Telviren.SDK.Decoding.Ladybug.LadybugNMEAGPGSV)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(Telviren.SDK.Decoding.Ladybug.LadybugNMEAGPGSV));
                Assert.Equal(428, record.Length);
                Assert.Equal(2, gsv.ucNumberOfSatellitesInView);
                Assert.Equal(17, gsv.satelliteInfo[1].wSatelliteID);
                Assert.Equal(1u, gsv.ulCount);
            }
            finally
            {
                handle.Free();
            }
        }

        [Fact]
        public void BayerPatternIsDemosaicedIntoItsColours()
        {
            // An RGGB mosaic of one colour: red sites 200, green 100, blue 50.
            int width = 8, height = 6;
            // In RGGB order, even rows on even columns are red sites, odd rows on odd columns are
            // blue sites and the rest are green, e.g. (0,0) red, (1,0) green, (1,1) blue.
            var raw = new byte[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    raw[y * width + x] = (byte)(y % 2 == 0 && x % 2 == 0 ? 200 : y % 2 == 1 && x % 2 == 1 ? 50 : 100);
            var image = new EncodedImage
            {
                ImageData = raw,
                Codec = new Telviren.SDK.Decoding.Codecs.VideoCodec { Width = width, Height = height, PixelFormat = (int)SdkPixelFormat.PIX_FMT_BAYER_RGGB8 },
                StreamIndices = new List<int> { 1 }
            };

            using (IBitmapHandle decoded = DecodeOne("camera", image, new ImageOptions()))
            {
                // The points cover a red site at the corner, an inner blue site and the last
                // pixel; a uniform mosaic must demosaic to the one colour everywhere, borders
                // included.
                foreach (var point in new[] { new Point(0, 0), new Point(3, 3), new Point(7, 5) })
                    Assert.Equal(Color.FromArgb(200, 100, 50).ToArgb(), decoded.Bitmap.GetPixel(point.X, point.Y).ToArgb());
            }
        }

        [Fact]
        public void H264ClipMadeByFfmpegIsDecodedPacketByPacketThroughTheFactory()
        {
            string clip = Path.Combine(_dir, "clip.h264");
            // Eight 64x48 test frames, a key frame every 4 frames, no B-frames, and an access unit
            // delimiter before each frame in a raw Annex B stream.
            Run("ffmpeg", "-v error -f lavfi -i testsrc=size=64x48:rate=10 -frames:v 8 -c:v libx264 -g 4 -bf 0 -pix_fmt yuv420p -bsf:v h264_metadata=aud=insert -f h264 \"" + clip + "\"");
            byte[] stream = File.ReadAllBytes(clip);
            // A four-byte start code followed by NAL type 9 (low five bits) marks each delimiter
            // and so the start of one frame; stopping at Length-4 keeps i+4 inside the array.
            var starts = Enumerable.Range(0, stream.Length - 4).Where(i => stream[i] == 0 && stream[i + 1] == 0 && stream[i + 2] == 0 && stream[i + 3] == 1 && (stream[i + 4] & 0x1f) == 9).ToList();
            // The closing bound makes consecutive pairs delimit packets: 8 delimiters give 9
            // bounds and 8 packets.
            starts.Add(stream.Length);
            var codec = new Telviren.SDK.Decoding.Codecs.VideoCodec { CodecID = 27 /* H.264 */, Width = 64, Height = 48 };

            IImageDecoder decoder = null;
            var frames = new List<Bitmap>();
            for (int i = 0; i + 1 < starts.Count; i++)
            {
                // IsKeyFrame follows the -g 4 above, so packets 0 and 4 are key frames.
                var image = new EncodedImage { ImageData = stream.Skip(starts[i]).Take(starts[i + 1] - starts[i]).ToArray(), Codec = codec, Pts = (uint)i, IsKeyFrame = i % 4 == 0, StreamIndices = new List<int> { 1 } };
                // The decoder is made from the first packet and reused, so the later packets that
                // reference earlier frames are decoded with the same decoder.
                decoder = decoder ?? ImageDecoderFactory.CreateDecoder("camera", image, new ImageOptions());
                foreach (var handle in decoder.Decode(image))
                    frames.Add(handle.Bitmap);
            }
            decoder.Dispose();
            // Exactly eight frames of the clip's size must come out, one per packet.
            Assert.Equal(Enumerable.Repeat(new Size(64, 48), 8), frames.Select(f => f.Size));

            // ffmpeg's own decoding of the last frame, as a PNG.
            string last = Path.Combine(_dir, "last.png");
            // trim=start_frame=7 makes ffmpeg output its own decoding of the last frame.
            Run("ffmpeg", "-v error -i \"" + clip + "\" -vf trim=start_frame=7 -frames:v 1 \"" + last + "\"");
            using (var expected = new Bitmap(last))
                Assert.True(MeanDifference(expected, frames[7]) < 4);
            // The test pattern changes between frames, so this rules out a decoder that repeats
            // its first frame.
            Assert.True(MeanDifference(frames[0], frames[7]) > 4);
        }

        [Fact]
        public void StreamingDecodeHandsOutAFrameWhoseRowsAreNotAMultipleOfFourBytes()
        {
            // 66 pixels of three bytes make rows of 198 bytes.
            var codec = new Telviren.SDK.Decoding.Codecs.VideoCodec { CodecID = 13 /* raw video */, Width = 66, Height = 48, PixelFormat = 3 /* FFmpeg's BGR24 */ };
            // An all-zero frame suffices; the test only checks that a 198-byte row width is handed
            // out intact.
            var image = new EncodedImage { ImageData = new byte[66 * 48 * 3], Codec = codec, IsKeyFrame = true, StreamIndices = new List<int> { 1 } };
            using (IImageDecoder decoder = ImageDecoderFactory.CreateDecoder("camera", image, new ImageOptions()))
            {
                IBitmapHandle handle = decoder.Decode(image, new DecodingOptions { Stream = true }).Single();
                Assert.Equal(66, handle.Width);
            }
        }

        [Fact]
        public void RemapUndoesRadialDistortionAroundTheCentre()
        {
            // Focal lengths of 64 and the principal point (32, 24) at the centre of the 64x48
            // pattern.
            var intrinsic = new GeneralMatrix(3, 3);
            intrinsic.SetElement(0, 0, 64);
            intrinsic.SetElement(1, 1, 64);
            intrinsic.SetElement(0, 2, 32);
            intrinsic.SetElement(1, 2, 24);
            intrinsic.SetElement(2, 2, 1);
            // Four distortion coefficients in OpenCV's k1, k2, p1, p2 order: all zero here, and k1
            // = -0.3 in barrel.
            var none = new GeneralMatrix(4, 1);
            var barrel = new GeneralMatrix(4, 1);
            barrel.SetElement(0, 0, -0.3);

            using (var bitmap = Pattern(64, 48))
            {
                CheckRectified(new OpenCVRemapper(intrinsic, none).Rectify(bitmap), bitmap, same: true);
                CheckRectified(new OpenCVRemapper(intrinsic, barrel).Rectify(bitmap), bitmap, same: false);
            }
        }

        /// <summary>
        /// Distortion vanishes at the principal point, so the centre pixel matches either way,
        /// while the corner pixel (2,2) matches only without distortion.
        /// </summary>
        private static void CheckRectified(IImageRectificationResult result, Bitmap original, bool same)
        {
            Assert.True(result.Succes, result.Message);
            Assert.Equal(original.GetPixel(32, 24), result.Rectified.GetPixel(32, 24));
            Assert.Equal(same, original.GetPixel(2, 2) == result.Rectified.GetPixel(2, 2));
        }

        [Fact]
        public void NormalizeStretchesTheGreyLevelsToTheFullRange()
        {
            // Each column is grey at 100 + x/2, so levels run from 100 to 149 across the 100
            // columns.
            using (var dull = new Bitmap(100, 50, PixelFormat.Format24bppRgb))
            {
                for (int y = 0; y < 50; y++)
                    for (int x = 0; x < 100; x++)
                        dull.SetPixel(x, y, Color.FromArgb(100 + x / 2, 100 + x / 2, 100 + x / 2));

                using (Bitmap normal = dull.Normalize())
                {
                    var levels = Enumerable.Range(0, 100).Select(x => (int)normal.GetPixel(x, 25).G).ToList();
                    // Stretching must reach near 0 and near 255; the message lists every level
                    // when it fails.
                    Assert.True(levels.Min() <= 5 && levels.Max() >= 250, string.Join(",", levels));
                    // Comparing with a sorted copy asserts the levels never decrease, so
                    // normalizing keeps their order.
                    Assert.Equal(levels.OrderBy(v => v), levels);
                }
            }
        }

        [Fact]
        public void EachParallelExtRunsEveryItemOnThePoolInBatches()
        {
            // Results may come back in any order, so they are sorted before comparing with 1, 4,
            // ..., 289.
            var squares = Enumerable.Range(1, 17).EachParallelExt(i => i * i).OrderBy(v => v);
            Assert.Equal(Enumerable.Range(1, 17).Select(i => i * i), squares);
        }

        [Fact]
        public void EachParallelExtReturnsTheOtherResultsWhenAnItemThrows()
        {
            // Running in a task lets a hang show as the 20-second timeout below rather than
            // blocking the test run; item 2 throws.
            var run = System.Threading.Tasks.Task.Run(() => Enumerable.Range(1, 3).EachParallelExt(i => i == 2 ? throw new InvalidOperationException() : i).ToList());
            Assert.True(run.Wait(TimeSpan.FromSeconds(20)), "still waiting for the failed item");
            Assert.Equal(new[] { 1, 3 }, run.Result.OrderBy(v => v));
        }
    }
}
