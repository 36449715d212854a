// Stand-in for Emgu CV 2.x: the OpenCV functions that the SDK calls, on the images and matrices
// that the Ptr handles point at.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Emgu.CV.Structure;

namespace Emgu.CV
{
    public static class CvInvoke
    {
        private const int CV_INTER_LINEAR = 1;
        private const int CV_WARP_FILL_OUTLIERS = 8;

        private static MIplImage Image(IntPtr ptr)
        {
            return (MIplImage)Marshal.PtrToStructure(ptr, typeof(MIplImage));
        }

        private static MCvMat Mat(IntPtr ptr)
        {
            return (MCvMat)Marshal.PtrToStructure(ptr, typeof(MCvMat));
        }

        /// <summary>
        /// dst(x, y) = src(mapx(x, y), mapy(x, y)) with nearest (flags &amp; 7 == 0) or bilinear
        /// (1) interpolation; points outside src take fillval with CV_WARP_FILL_OUTLIERS (8) and
        /// are left as they are without it.
        /// </summary>
        public static unsafe void cvRemap(IntPtr src, IntPtr dst, IntPtr mapx, IntPtr mapy, int flags, MCvScalar fillval)
        {
            MIplImage s = Image(src), d = Image(dst);
            MCvMat mx = Mat(mapx), my = Mat(mapy);
            int channels = d.nChannels;
            // Interpolation flags other than linear (1), such as cubic (2) or Lanczos (4), fall to
            // nearest here, where OpenCV computes them. Images are read as 8-bit bytes and maps as
            // one-channel 32-bit floats, while OpenCV also takes other depths and 16-bit
            // fixed-point maps.
            bool linear = (flags & 7) == CV_INTER_LINEAR;
            for (int y = 0; y < d.height; y++)
            {
                float* rowX = (float*)((byte*)mx.data + y * mx.step);
                float* rowY = (float*)((byte*)my.data + y * my.step);
                byte* outRow = (byte*)d.imageData + y * d.widthStep;
                for (int x = 0; x < d.width; x++)
                {
                    double sx = rowX[x], sy = rowY[x];
                    byte* px = outRow + x * channels;
                    if (sx < 0 || sy < 0 || sx > s.width - 1 || sy > s.height - 1)
                    {
                        if ((flags & CV_WARP_FILL_OUTLIERS) != 0)
                            for (int c = 0; c < channels; c++)
                                px[c] = (byte)fillval[c];
                        continue;
                    }
                    if (!linear)
                    {
                        byte* p = (byte*)s.imageData + (int)Math.Round(sy) * s.widthStep + (int)Math.Round(sx) * channels;
                        for (int c = 0; c < channels; c++)
                            px[c] = p[c];
                        continue;
                    }
                    int x0 = (int)sx, y0 = (int)sy;
                    int x1 = Math.Min(x0 + 1, s.width - 1), y1 = Math.Min(y0 + 1, s.height - 1);
                    double fx = sx - x0, fy = sy - y0;
                    byte* p00 = (byte*)s.imageData + y0 * s.widthStep + x0 * channels;
                    byte* p01 = (byte*)s.imageData + y0 * s.widthStep + x1 * channels;
                    byte* p10 = (byte*)s.imageData + y1 * s.widthStep + x0 * channels;
                    byte* p11 = (byte*)s.imageData + y1 * s.widthStep + x1 * channels;
                    for (int c = 0; c < channels; c++)
                    {
                        double v = (p00[c] * (1 - fx) + p01[c] * fx) * (1 - fy) + (p10[c] * (1 - fx) + p11[c] * fx) * fy;
                        px[c] = (byte)Math.Round(v);
                    }
                }
            }
        }

        /// <summary>
        /// The smallest and largest value of a one-channel image (where mask, if not zero, is not
        /// zero) and their first places.
        /// </summary>
        public static unsafe void cvMinMaxLoc(IntPtr arr, ref double minVal, ref double maxVal, ref Point minLoc, ref Point maxLoc, IntPtr mask)
        {
            MIplImage img = Image(arr);
            MIplImage? m = mask == IntPtr.Zero ? null : Image(mask);
            bool found = false;
            for (int y = 0; y < img.height; y++)
            {
                byte* row = (byte*)img.imageData + y * img.widthStep;
                for (int x = 0; x < img.width; x++)
                {
                    if (m.HasValue && ((byte*)m.Value.imageData)[y * m.Value.widthStep + x] == 0)
                        continue;
                    // Takes the first byte of each pixel, so only 8-bit images give OpenCV's
                    // values; OpenCV also takes other depths.
                    double v = row[x * img.nChannels];
                    if (!found || v < minVal) { minVal = v; minLoc = new Point(x, y); }
                    if (!found || v > maxVal) { maxVal = v; maxLoc = new Point(x, y); }
                    found = true;
                }
            }
        }
    }
}
