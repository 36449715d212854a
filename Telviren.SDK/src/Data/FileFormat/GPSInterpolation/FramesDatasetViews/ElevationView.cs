/*
 * Exposes each frame's altitude as a one-row, one-column matrix so the interpolater can fill
 * frames whose altitude is zero from frames that have one.
 */
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat.GPSInterpolation.FramesDatasetViews
{
    public class ElevationView : IFramesDatasetMatrixView
    {
        private IFramesDataSet _dataset;

        public ElevationView(IFramesDataSet dataset)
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

        /// <summary>
        /// Matrix row i goes to frame index+i; rows that would land past the last frame are
        /// dropped, and only column 0 is read.
        /// </summary>
        public void Update(int index, GeneralMatrix matrix)
        {
            for (var i = 0; i != matrix.RowDimension; i++)
            {
                if (index + i < _dataset.Frames.Count)
                {
                    //We update the values of the ith frame.
                    var frame = _dataset.Frames[index + i];
                    frame.Altitude = matrix.GetElement(i, 0);
                }
            }
        }

        public bool Valid(int index)
        {
            if (_dataset != null && index < _dataset.Frames.Count)
            {
                var frame = _dataset.Frames[index];
                // An altitude of exactly 0 counts as missing, so such a frame is overwritten by
                // interpolation.
                return frame.Altitude != 0;
            }
            return false;
        }

        private GeneralMatrix Matrix(IFrame frame)
        {
            return new GeneralMatrix(new[] { frame.Altitude }, 1);
        }
    }
}
