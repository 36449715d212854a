/*
 * Exposes satellite count and fix quality as a one-row, two-column matrix so the interpolater can
 * fill frames marked missing. A missing frame has a satellite count of 255 or a negative quality.
 */
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat.GPSInterpolation.FramesDatasetViews
{
    internal class SatelliteView : IFramesDatasetMatrixView
    {
        private IFramesDataSet _dataset;

        public SatelliteView(IFramesDataSet dataset)
        {
            _dataset = dataset;
        }

        /// <summary>
        /// Reports zero when there is no data set, which makes the interpolater do nothing.
        /// </summary>
        public int Count
        {
            get
            {
                if (_dataset != null)
                {
                    return _dataset.Frames.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// An index past the last frame yields an empty 0×0 matrix rather than throwing.
        /// </summary>
        public GeneralMatrix View(int index)
        {
            if (_dataset != null && index < _dataset.Frames.Count)
            {
                return Matrix(_dataset.Frames[index]);
            }
            return new GeneralMatrix(0, 0);
        }

        public void Update(int index, GeneralMatrix matrix)
        {
            for (var i = 0; i != matrix.RowDimension; i++)
            {
                if (index + i < _dataset.Frames.Count)
                {
                    //We update the values of the ith frame.
                    var frame = _dataset.Frames[index + i];
                    // The cast drops any fraction, so an interpolated 7.6 satellites is stored as
                    // 7.
                    frame.NumberOfSatallites = (byte) matrix.GetElement(i, 0);
                    frame.Quality = matrix.GetElement(i, 1);
                }
            }
        }

        public bool Valid(int index)
        {
            if (_dataset != null && index < _dataset.Frames.Count)
            {
                var frame = _dataset.Frames[index];
                // A satellite count of byte.MaxValue (255), or any negative quality, marks the
                // frame invalid; a quality of 0 still counts as valid.
                return frame.NumberOfSatallites != byte.MaxValue && frame.Quality >= 0;
            }
            return false;
        }

        private GeneralMatrix Matrix(IFrame frame)
        {
            return new GeneralMatrix(new double[2] {frame.NumberOfSatallites, frame.Quality}, 1);
        }
    }
}
