/*
 * Fills in frames that a view marks invalid, working from a sliding window of up to four valid
 * samples. Frames before the first valid sample copy its value, and the gap between the first two
 * valid samples is filled along a straight line. Each later window of four fills the gap between
 * its middle two with a Catmull-Rom spline, drops its oldest entry and refills from the remaining
 * frames. Frames after the last valid sample copy its value, and the gap between the last two
 * valid samples is filled linearly. The view decides validity and which frame fields a matrix row
 * is written back into.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.FileFormat.GPSInterpolation.FramesDatasetViews;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Math.Interpolation;

namespace Telviren.SDK.Data.FileFormat.GPSInterpolation
{
    public static class FramesDataSetCatmullRomInterpolater
    {
        /// <summary>
        /// Example with valid indices 1,3,6,8,9 in 11 frames. Frame 0 copies frame 1, and frame 2
        /// is linear between 1 and 3. Window [1,3,6,8] splines frames 4–5, then [3,6,8,9] splines
        /// frame 7. Frame 10 copies frame 9. With no valid frames nothing changes.
        /// </summary>
        public static void Interpolate(IFramesDatasetMatrixView dataset)
        {
            // The two queues are kept in step: entry k of the matrix queue is the sample taken
            // from the frame at entry k of the index queue.
            var matrixQueue = new Queue<GeneralMatrix>();
            var indicesQueue = new Queue<int>();
            //We enqueue the control points of valid elements
            var index = 0;
            while (index != dataset.Count && matrixQueue.Count != 4)
            {
                var v = dataset.View(index);
                if (dataset.Valid(index))
                {
                    matrixQueue.Enqueue(v);
                    indicesQueue.Enqueue(index);
                }
                index++;
            }

            //If we got elements to interpolate from the start.
            if (indicesQueue.Count > 0)
            {
                //We assume that the first point is valid.
                var offset = indicesQueue.ElementAt(0);
                for (var i = offset - 1; i >= 0; i--)
                {
                    dataset.Update(i, matrixQueue.ElementAt(0));
                }
            }

            //We are flat on the ends, we try to make a straight line between the first two points.
            if (indicesQueue.Count > 1)
            {
                // The gap count is the number of frames strictly between the two valid indices,
                // and the result rows are written starting just after the first one.
                var interpolations = indicesQueue.ElementAt(1) - indicesQueue.ElementAt(0) - 1;
                var result  = InterpolateLinear(matrixQueue, interpolations);
                dataset.Update(indicesQueue.ElementAt(0) + 1, result);
            
            }

            int numInterpolated = 0;

            //We can start calculating using the CatmullRom Spline, for that we need 4 points of control.
            while (matrixQueue.Count == 4)
            {
                var cp = ControlPoints(matrixQueue);
                // Only the gap between the window's second and third valid samples is filled, so
                // each gap is splined once, with a valid neighbour on each side acting as outer
                // control points.
                var interpolate = indicesQueue.ElementAt(2) - indicesQueue.ElementAt(1) - 1;
                numInterpolated += interpolate;
                // Interpolate throws for zero points, so adjacent valid samples are skipped.
                if (interpolate != 0)
                {
                              var r = Interpolate(cp, interpolate);
                              dataset.Update(indicesQueue.ElementAt(1) + 1, r);
                }

                //we dequeue the elements that have been interpolated
                matrixQueue.Dequeue();
                indicesQueue.Dequeue();

                //we keep enqueueing valid elements.
                while (index != dataset.Count && matrixQueue.Count != 4)
                {
                    var v = dataset.View(index);
                    if (dataset.Valid(index))
                    {
                        matrixQueue.Enqueue(v);
                        indicesQueue.Enqueue(index);
                    }
                    index++;
                }
            }

            //The elements at the end are constant, there are not more elements to use for borders.
            if (indicesQueue.Count > 0)
            {
                // Starts right after the last valid index, so frames past the final valid sample
                // take its value.
                for (var i = indicesQueue.Last() + 1; i != dataset.Count; i++)
                {
                    dataset.Update(i, matrixQueue.Last());
                }
            }

            //Fit a straight line between the second and third elements
            if (indicesQueue.Count > 2)
            {
                // When the loop exits because input ran out, the window holds three entries, and
                // its last two bound the final gap that no spline covered.
                var interpolations = indicesQueue.ElementAt(2) - indicesQueue.ElementAt(1) - 1;

                var result = InterpolateLinear(new Queue<GeneralMatrix>(matrixQueue.Skip(1)), interpolations);
                dataset.Update(indicesQueue.ElementAt(1) + 1, result);
            }
        }

      
        /// <summary>
        /// Takes a 4-row control matrix and returns numPoints rows, each built from the first row
        /// of a spline evaluation at one parameter from Linear.Interpolate over 0 to 1.
        /// </summary>
        public static GeneralMatrix Interpolate(GeneralMatrix P, int numPoints)
        {
            if (P.RowDimension != 4)
            {
                throw new ArgumentException("Control Points should be of size 4");
            }

            if (numPoints <= 0)
            {
                throw new ArgumentException("There are no elements to interpolate.");
            }

            var result = new GeneralMatrix(numPoints, P.ColumnDimension);

            var count = 0;
            foreach (var t in Linear.Interpolate(numPoints, 0, 1))
            {
                var time = (double) t;
                var interpolation = CatmullRomSpline.Interpolate(time, P);
                
                for (var i = 0; i != P.ColumnDimension; i++)
                {
                    result.SetElement(count, i, interpolation.GetElement(0, i));
                }
                count++;
            }

            return result;
        }

        /// <summary>
        /// Stacks the first row of each queued matrix into one matrix with one row per queue entry;
        /// the column count comes from the first entry.
        /// </summary>
        public static GeneralMatrix ControlPoints(Queue<GeneralMatrix> queue)
        {
            var result = new GeneralMatrix(queue.Count, queue.FirstOrDefault().ColumnDimension);
            for (var i = 0; i != queue.Count; i++)
            {
                var m = queue.ElementAt(i);
                for (var j = 0; j != m.ColumnDimension; j++)
                {
                    result.SetElement(i, j, m.GetElement(0, j));
                }
            }
            return result;
        }

        /// <summary>
        /// Only the first two control points are used; each output row is their linear blend at one
        /// parameter from Linear.Interpolate over 0 to 1.
        /// </summary>
        private static GeneralMatrix InterpolateLinear(Queue<GeneralMatrix> controlPoints, int num)
        {
            var result = new GeneralMatrix(num, controlPoints.FirstOrDefault().ColumnDimension);
            int count = 0;

            foreach (var t in Linear.Interpolate(num, 0, 1))
            {
                var time = (double) t;
                var interpolation= Linear.Interpolate(controlPoints.ElementAt(0), controlPoints.ElementAt(1), time);
                for (var i = 0; i != result.ColumnDimension; i++)
                {
                    result.SetElement(count, i, interpolation.GetElement(0, i));
                }
                count++;
            }

            return result;
        }
    }
}
