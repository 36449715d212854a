using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Decoding.Interfaces.Codecs;
using PixelFormat = Telviren.SDK.Data.Types.PixelFormat;

namespace Telviren.SDK.Decoding.Bayer
{
    /// <summary>
    /// Demosaics raw Bayer images into 24-bit colour bitmaps by bilinear interpolation: each
    /// colour of a pixel is the mean of that colour's sites in the 3 x 3 block around it. The
    /// tile order (RGGB, BGGR, GBRG or GRBG) and the bit depth (8 or 16, little or big endian)
    /// come from the name of the codec's pixel format, as ImageDecoderFactory picks this decoder.
    /// </summary>
    public class BayerDecoder : IImageDecoder
    {
        private static readonly string[] Patterns = { "RGGB", "BGGR", "GBRG", "GRBG" };

        public IEnumerable<IBitmapHandle> Decode(IEncodedImage encodedImage, IDecodingOptions options)
        {
            return Decode(encodedImage);
        }

        public IEnumerable<IBitmapHandle> Decode(IEncodedImage encodedImage)
        {
            var codec = (IStreamCodec)encodedImage.Codec;
            string format = ((PixelFormat)codec.PixelFormat).ToString().ToUpper();
            string pattern = Array.Find(Patterns, format.Contains);
            if (pattern == null)
                throw new NotSupportedException("Not a Bayer pixel format: " + format);
            int bytesPerSample = format.Contains("16") ? 2 : 1;
            bool bigEndian = format.EndsWith("BE");

            return new List<IBitmapHandle>
            {
                new BitmapHandle(Demosaic(encodedImage.ImageData, codec.Width, codec.Height, pattern, bytesPerSample, bigEndian), true)
            };
        }

        /// <summary>
        /// data holds height rows of width samples; 16-bit samples keep their upper byte.
        /// </summary>
        internal static unsafe Bitmap Demosaic(byte[] data, int width, int height, string pattern, int bytesPerSample, bool bigEndian)
        {
            // Colour of each site of the 2 x 2 tile: 2 red, 1 green, 0 blue (bitmap channel order).
            var tile = new int[4];
            for (int i = 0; i < 4; i++)
                tile[i] = pattern[i] == 'R' ? 2 : pattern[i] == 'G' ? 1 : 0;

            Func<int, int, int> sample = (x, y) =>
            {
                int index = (y * width + x) * bytesPerSample;
                return bytesPerSample == 1 ? data[index] : bigEndian ? data[index] : data[index + 1];
            };

            var bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
            var sum = new int[3];
            var count = new int[3];
            for (int y = 0; y < height; y++)
            {
                byte* row = (byte*)bits.Scan0 + y * bits.Stride;
                for (int x = 0; x < width; x++)
                {
                    Array.Clear(sum, 0, 3);
                    Array.Clear(count, 0, 3);
                    int own = tile[(y & 1) * 2 + (x & 1)];
                    sum[own] = sample(x, y);
                    count[own] = 1;
                    for (int dy = -1; dy <= 1; dy++)
                    {
                        int ny = y + dy;
                        if (ny < 0 || ny >= height)
                            continue;
                        for (int dx = -1; dx <= 1; dx++)
                        {
                            int nx = x + dx;
                            int colour = tile[(ny & 1) * 2 + (nx & 1)];
                            if (nx < 0 || nx >= width || colour == own)
                                continue;
                            sum[colour] += sample(nx, ny);
                            count[colour]++;
                        }
                    }
                    for (int c = 0; c < 3; c++)
                        row[x * 3 + c] = (byte)(count[c] == 0 ? 0 : (sum[c] + count[c] / 2) / count[c]);
                }
            }
            bitmap.UnlockBits(bits);
            return bitmap;
        }

        public void Dispose()
        {
        }
    }
}
