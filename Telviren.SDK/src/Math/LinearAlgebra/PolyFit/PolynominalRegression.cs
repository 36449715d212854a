using Telviren.SDK.Data.Types;

namespace Telviren.SDK.Math.LinearAlgebra.PolyFit
{
    public static class PolynominalRegression
    {
        /// <summary>
        /// Least-squares polynomial y = c0 + c1 x + ... + cd x^d through the points whose x and y
        /// are the one-column matrices x and y. Returns the coefficients as one row, c0 first.
        /// </summary>
        public static GeneralMatrix Solve(GeneralMatrix x, GeneralMatrix y, int degree)
        {
            var vandermonde = new GeneralMatrix(x.RowDimension, degree + 1);
            for (int i = 0; i != x.RowDimension; i++)
            {
                double power = 1;
                for (int j = 0; j <= degree; j++)
                {
                    vandermonde.SetElement(i, j, power);
                    power *= x.GetElement(i, 0);
                }
            }
            return vandermonde.Solve(y).Transpose();
        }
    }
}
