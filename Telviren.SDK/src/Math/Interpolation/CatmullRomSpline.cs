/*
 * Evaluates one uniform Catmull–Rom segment at t in [0,1] as 0.5 · [1 t t² t³] · M · P. P holds
 * four control points as rows, and the curve passes through the second point at t = 0 and the
 * third at t = 1.
 */
using Telviren.SDK.Data.Types;
using System;

namespace Telviren.SDK.Math.Interpolation
{
    public static class CatmullRomSpline
    {
        public static double[] CATMULL_ARRAY = new double[]
        {
            0, 2, 0, 0,
            -1, 0, 1, 0, 
            2, -5, 4, -1, 
            -1, 3, -3, 1
        };

        /// <summary>
        /// GeneralMatrix fills the array column by column, so the transpose makes each row read as
        /// written above.
        /// </summary>
        public static GeneralMatrix CATMULL_MATRIX = new GeneralMatrix(CATMULL_ARRAY, 4).Transpose();
                             
        public static GeneralMatrix Interpolate(double t, GeneralMatrix P)
        {
            if (t < 0 || t > 1)
            {
                throw new ArgumentException("t should be 0 <= t <= 1 ");
            }

            if (P.RowDimension != 4)
            {
                throw new ArgumentException("The number of control Points should be equal to 4");
            }

            var TMatrix = new GeneralMatrix(new double[] { 1, t, t * t, t * t * t }, 1);
            // The result has one row and as many columns as P, so P can carry any number of
            // dimensions.
            var multi = TMatrix.Multiply(0.5) * CATMULL_MATRIX * P;

            return multi;
        }
    }
}
