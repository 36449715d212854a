// Stand-in for Emgu CV 2.x: a one-dimensional histogram of bins of equal width.
using System;
using Emgu.CV.Structure;

namespace Emgu.CV
{
    /// <summary>
    /// The bin counts of a histogram.
    /// </summary>
    public class MatND<TDepth>
    {
        public MatND(int size)
        {
            ManagedArray = new TDepth[size];
        }

        public Array ManagedArray { get; private set; }
    }

    public class DenseHistogram
    {
        private readonly RangeF _range;
        private readonly float[] _bins;

        public DenseHistogram(int binSize, RangeF range)
        {
            _range = range;
            MatND = new MatND<float>(binSize);
            _bins = (float[])MatND.ManagedArray;
        }

        public MatND<float> MatND { get; private set; }

        /// <summary>
        /// Counts the values of the first channel of the first image (where mask, if given, is
        /// not zero); without accumulate the counts start again from zero.
        /// </summary>
        public unsafe void Calculate(IImage[] images, bool accumulate, Image<Gray, byte> mask)
        {
            if (!accumulate)
                Array.Clear(_bins, 0, _bins.Length);
            var ipl = (MIplImage)System.Runtime.InteropServices.Marshal.PtrToStructure(images[0].Ptr, typeof(MIplImage));
            for (int y = 0; y < ipl.height; y++)
            {
                byte* row = (byte*)ipl.imageData + y * ipl.widthStep;
                byte* maskRow = mask == null ? null : (byte*)mask.MIplImage.imageData + y * mask.MIplImage.widthStep;
                for (int x = 0; x < ipl.width; x++)
                {
                    if (maskRow != null && maskRow[x] == 0)
                        continue;
                    int bin = (int)Math.Floor((row[x * ipl.nChannels] - _range.Min) * _bins.Length / (_range.Max - _range.Min));
                    if (bin >= 0 && bin < _bins.Length)
                        _bins[bin]++;
                }
            }
        }
    }
}
