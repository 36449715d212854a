/*
 * Exposes heading, roll and pitch together as a one-row, three-column matrix, so the interpolater
 * fills all three at once for frames where any of them is zero.
 */
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat.GPSInterpolation.FramesDatasetViews
{
    public class InclinoView : IFramesDatasetMatrixView
    {
        private IFramesDataSet _dataset;

        public InclinoView(IFramesDataSet dataset)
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
        /// Columns 0, 1 and 2 map to heading, roll and pitch; rows past the last frame are dropped.
        /// </summary>
        public void Update(int index, GeneralMatrix matrix)
        {
            for (var i = 0; i != matrix.RowDimension; i++)
            {
                if (index + i < _dataset.Frames.Count)
                {
                    var frame = _dataset.Frames[index + i];
                    frame.Heading = matrix.GetElement(i,0);
                    frame.Roll = matrix.GetElement(i,1);
                    frame.Pitch = matrix.GetElement(i,2);
                }
            }
        }

        public bool Valid(int index)
        {
            if (_dataset != null && index < _dataset.Frames.Count)
            {
                var frame = _dataset.Frames[index];
                // All three must be nonzero, so one zero field marks the frame invalid and all
                // three of its values are replaced.
                return frame.Heading != 0 && frame.Roll != 0 && frame.Pitch != 0;
            }
            return false;
        }

        private GeneralMatrix Matrix(IFrame frame)
        {
            return new GeneralMatrix(new[] { frame.Heading,frame.Roll,frame.Pitch }, 1);
        }
    }
}
