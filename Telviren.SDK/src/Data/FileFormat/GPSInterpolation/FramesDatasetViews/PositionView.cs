/*
 * Exposes latitude and longitude as a one-row, two-column matrix for interpolation. A frame counts
 * as invalid when its position exactly equals any pair in a list of known invalid positions. The
 * list starts with a zeroed pair, and callers can add more through the second constructor or
 * AddInvalidLatLon.
 */
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat.GPSInterpolation.FramesDatasetViews
{
    public class PositionView : IFramesDatasetMatrixView
    {
        private IFramesDataSet _dataset;
        /// <summary>
        /// The zeroed starting pair makes a frame at latitude 0 and longitude 0 invalid even when
        /// no other pairs are added.
        /// </summary>
        private List<double[]> _invalidLatLon = new List<double[]>(){new double[2]};
        public PositionView(IFramesDataSet dataset)
        {
            _dataset = dataset;
        }

        /// <summary>
        /// Each pair goes through AddInvalidLatLon, so null or wrongly sized entries are skipped;
        /// the list itself must not be null, since foreach over null throws.
        /// </summary>
        public PositionView(IFramesDataSet dataset, List<double[]> list)
            : this(dataset)
        {
            foreach (var l in list)
            {
                AddInvalidLatLon(l);
            }
        }

        /// <summary>
        /// Only arrays of exactly two values are kept, read as latitude then longitude; duplicates
        /// are stored again but do not change the result.
        /// </summary>
        public void AddInvalidLatLon(double[] latlon)
        {
            if (latlon != null && latlon.Count() == 2)
                _invalidLatLon.Add(latlon);
        }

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

        public GeneralMatrix View(int index)
        {
            if (_dataset != null && index < _dataset.Frames.Count)
            {
                return Matrix(_dataset.Frames[index]);
            }
            return new GeneralMatrix(0, 0);
        }

        /// <summary>
        /// Columns 0 and 1 become latitude and longitude of frame index+i; rows past the last frame
        /// are dropped.
        /// </summary>
        public void Update(int index, GeneralMatrix matrix)
        {

            for (var i = 0; i != matrix.RowDimension; i++)
            {
                if (index + i < _dataset.Frames.Count)
                {
                    //We update the values of the ith frame.
                    var frame = _dataset.Frames[index + i];
                    frame.Latitude = matrix.GetElement(i, 0);
                    frame.Longitude = matrix.GetElement(i, 1);
                }
            }
        }

        public bool Valid(int index)
        {
            if (_dataset != null && index < _dataset.Frames.Count)
            {
                var frame = _dataset.Frames[index];
                foreach (var l in _invalidLatLon)
                {
                    // Exact double equality, so a position that differs only slightly from a
                    // listed pair still counts as valid.
                    if ((l[0] == frame.Latitude) && (l[1] == frame.Longitude))
                        return false;
                }
                return true;
            }
            return false;
        }

        private GeneralMatrix Matrix(IFrame frame)
        {
            return new GeneralMatrix(new[] {frame.Latitude, frame.Longitude}, 1);
        }
    }
}
