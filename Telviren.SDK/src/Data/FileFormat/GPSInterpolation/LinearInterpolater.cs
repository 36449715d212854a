using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Math.Interpolation;

namespace Telviren.SDK.Data.FileFormat.GPSInterpolation
{
    /// <summary>
    /// Fills the invalid entries of a view on straight lines between the valid entries on either
    /// side; entries before the first or after the last valid one take its values.
    /// </summary>
    public static class LinearInterpolater
    {
        public static void Interpolate(IFramesDatasetMatrixView dataset)
        {
            int previous = -1;
            for (int index = 0; index != dataset.Count; index++)
            {
                if (!dataset.Valid(index))
                {
                    continue;
                }

                var current = dataset.View(index);
                if (previous == -1)
                {
                    // Flat at the start: e.g. valid first at 2 fills 0 and 1 with its values.
                    for (int i = 0; i != index; i++)
                    {
                        dataset.Update(i, current);
                    }
                }
                else if (index - previous > 1)
                {
                    // Valid at 2 and 6 fills 3, 4 and 5 at a quarter, half and three quarters.
                    var start = dataset.View(previous);
                    var result = new GeneralMatrix(index - previous - 1, current.ColumnDimension);
                    int row = 0;
                    foreach (var t in Linear.Interpolate(index - previous - 1, 0, 1))
                    {
                        result.SetMatrix(row, row, 0, current.ColumnDimension - 1, Linear.Interpolate(start, current, t));
                        row++;
                    }
                    dataset.Update(previous + 1, result);
                }
                previous = index;
            }

            if (previous != -1)
            {
                var last = dataset.View(previous);
                for (int i = previous + 1; i != dataset.Count; i++)
                {
                    dataset.Update(i, last);
                }
            }
        }
    }
}
