// Stand-in for Emgu CV 2.x: the plain structures that the SDK passes (RangeF, MCvScalar) and the
// headers that the Ptr of an image (MIplImage) or matrix (MCvMat) points at.
using System;
using System.Runtime.InteropServices;

namespace Emgu.CV.Structure
{
    /// <summary>
    /// A range of values from Min (included) to Max (left out).
    /// </summary>
    public struct RangeF
    {
        public float Min;
        public float Max;

        public RangeF(float min, float max)
        {
            Min = min;
            Max = max;
        }
    }

    /// <summary>
    /// Up to four channel values, e.g. the fill colour of a remap.
    /// </summary>
    public struct MCvScalar
    {
        public double v0;
        public double v1;
        public double v2;
        public double v3;

        public double this[int channel]
        {
            get { return channel == 0 ? v0 : channel == 1 ? v1 : channel == 2 ? v2 : v3; }
        }
    }

    /// <summary>
    /// Header of an image of bytes: rows of widthStep bytes at imageData, nChannels per pixel.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MIplImage
    {
        public int nChannels;
        public int width;
        public int height;
        public int widthStep;
        public int imageSize;
        public IntPtr imageData;
    }

    /// <summary>
    /// Header of a matrix of rows x cols elements of elemSize bytes (4: float, 8: double), rows of
    /// step bytes at data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MCvMat
    {
        public int rows;
        public int cols;
        public int elemSize;
        public int step;
        public IntPtr data;
    }
}
