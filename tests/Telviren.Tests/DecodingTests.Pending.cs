using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Telviren.SDK.Data;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Decoding;
using Telviren.SDK.Decoding.Codecs;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Decoding.Interfaces.Enumerations;
using Telviren.SDK.Decoding.Rectification;
using Telviren.SDK.Interfaces;
using Xunit;
using JpegEncoder = Telviren.SDK.Encoding.LibJpegTurbo.Encoder;
using PixelFormat = Telviren.SDK.Data.Types.PixelFormat;

namespace Telviren.Tests
{
    // Waits for issue 3's decoding interfaces (and GeneralMatrix, CameraServerConfiguration for the
    // remapper): left out of the test build until then. With it in, drop
    // DecodingTests.H264ClipMadeByFfmpegIsDecodedPacketByPacket, which H264ClipIsDecodedThroughTheFactory
    // replaces.
    public class DecodingThroughTheFactoryTests
    {
        private static IBitmapHandle DecodeOne(string device, EncodedImage image, IImageOptions options)
        {
            using (IImageDecoder decoder = ImageDecoderFactory.CreateDecoder(device, image, options))
            {
                return decoder.Decode(image).Single();
            }
        }

        [Fact]
        public void JpegEncodedBy002ComesBackWithItsSizeAndPixels()
        {
            using (var bitmap = DecodingTests.Pattern(96, 64))
            using (var encoder = new JpegEncoder())
            {
                var image = new EncodedImage { ImageData = encoder.Encode(bitmap), Codec = new JPEGCodec(), StreamIndices = new List<int> { 1 } };
                var options = new ImageOptions { Decoding = new DecodingOptions { JPEGDecoder = JPEGDecoderType.LibJpegTurbo } };
                using (IBitmapHandle decoded = DecodeOne("camera", image, options))
                {
                    Assert.Equal(96, decoded.Width);
                    Assert.Equal(64, decoded.Height);
                    Assert.True(DecodingTests.MeanDifference(bitmap, decoded.Bitmap) < 3);
                }
            }
        }

        [Fact]
        public void BayerPatternIsDemosaicedIntoItsColours()
        {
            // An RGGB mosaic of one colour: red sites 200, green 100, blue 50.
            int width = 8, height = 6;
            var raw = new byte[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    raw[y * width + x] = (byte)(y % 2 == 0 && x % 2 == 0 ? 200 : y % 2 == 1 && x % 2 == 1 ? 50 : 100);
            var image = new EncodedImage
            {
                ImageData = raw,
                Codec = new VideoCodec { Width = width, Height = height, PixelFormat = (int)PixelFormat.PIX_FMT_BAYER_RGGB8 },
                StreamIndices = new List<int> { 1 }
            };

            using (IBitmapHandle decoded = DecodeOne("camera", image, new ImageOptions()))
            {
                foreach (var point in new[] { new Point(0, 0), new Point(3, 3), new Point(7, 5) })
                    Assert.Equal(Color.FromArgb(200, 100, 50).ToArgb(), decoded.Bitmap.GetPixel(point.X, point.Y).ToArgb());
            }
        }

        [Fact]
        public void H264ClipIsDecodedThroughTheFactory()
        {
            string dir = Path.Combine(Path.GetTempPath(), "factory-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string clip = Path.Combine(dir, "clip.h264");
                DecodingTests.Run("ffmpeg", "-v error -f lavfi -i testsrc=size=64x48:rate=10 -frames:v 4 -c:v libx264 -bf 0 -pix_fmt yuv420p -bsf:v h264_metadata=aud=insert -f h264 \"" + clip + "\"");
                byte[] stream = File.ReadAllBytes(clip);
                var starts = Enumerable.Range(0, stream.Length - 4).Where(i => stream[i] == 0 && stream[i + 1] == 0 && stream[i + 2] == 0 && stream[i + 3] == 1 && (stream[i + 4] & 0x1f) == 9).ToList();
                starts.Add(stream.Length);
                var codec = new VideoCodec { CodecID = 27, Width = 64, Height = 48 };

                IImageDecoder decoder = null;
                var sizes = new List<Size>();
                for (int i = 0; i + 1 < starts.Count; i++)
                {
                    var image = new EncodedImage { ImageData = stream.Skip(starts[i]).Take(starts[i + 1] - starts[i]).ToArray(), Codec = codec, Pts = (uint)i, IsKeyFrame = i == 0, StreamIndices = new List<int> { 1 } };
                    decoder = decoder ?? ImageDecoderFactory.CreateDecoder("camera", image, new ImageOptions());
                    foreach (var handle in decoder.Decode(image))
                        using (handle)
                            sizes.Add(handle.Bitmap.Size);
                }
                decoder.Dispose();
                Assert.Equal(Enumerable.Repeat(new Size(64, 48), 4), sizes);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void RemapUndoesRadialDistortionAroundTheCentre()
        {
            var intrinsic = new GeneralMatrix(3, 3);
            intrinsic.SetElement(0, 0, 64);
            intrinsic.SetElement(1, 1, 64);
            intrinsic.SetElement(0, 2, 32);
            intrinsic.SetElement(1, 2, 24);
            intrinsic.SetElement(2, 2, 1);
            var none = new GeneralMatrix(4, 1);
            var barrel = new GeneralMatrix(4, 1);
            barrel.SetElement(0, 0, -0.3);

            using (var bitmap = DecodingTests.Pattern(64, 48))
            {
                CheckRectified(new OpenCVRemapper(intrinsic, none).Rectify(bitmap), bitmap, same: true);
                CheckRectified(new OpenCVRemapper(intrinsic, barrel).Rectify(bitmap), bitmap, same: false);
            }
        }

        private static void CheckRectified(Telviren.SDK.Interfaces.Decoding.IImageRectificationResult result, Bitmap original, bool same)
        {
            Assert.True(result.Succes, result.Message);
            Assert.Equal(original.GetPixel(32, 24), result.Rectified.GetPixel(32, 24));
            Assert.Equal(same, original.GetPixel(2, 2) == result.Rectified.GetPixel(2, 2));
        }
    }
}
