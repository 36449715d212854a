using System;
using System.Xml.Serialization;
using MathNet.Numerics.LinearAlgebra;

namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// Dense matrix of doubles, stored by rows. A camera window keeps its intrinsic matrix and
    /// distortion coefficients in it, so it goes to XML as its Array of rows. Points and vectors
    /// are one-row matrices; the operators and Multiply return new matrices.
    /// </summary>
    [Serializable]
    public class GeneralMatrix : ICloneable
    {
        /// <summary>
        /// The rows themselves; XML stores them once, as Array.
        /// </summary>
        [XmlIgnore]
        public double[][] A;

        public GeneralMatrix() : this(0, 0)
        {
        }

        /// <summary>
        /// An m by n matrix of zeros.
        /// </summary>
        public GeneralMatrix(int m, int n) : this(m, n, 0)
        {
        }

        /// <summary>
        /// An m by n matrix with every element s.
        /// </summary>
        public GeneralMatrix(int m, int n, double s)
        {
            A = new double[m][];
            for (int i = 0; i < m; i++)
            {
                A[i] = new double[n];
                for (int j = 0; j < n; j++)
                {
                    A[i][j] = s;
                }
            }
        }

        /// <summary>
        /// Takes the rows as they are, not a copy.
        /// </summary>
        public GeneralMatrix(double[][] A)
        {
            this.A = A;
        }

        /// <summary>
        /// An m-row matrix from values packed by columns: {1, 2, 3} with m = 1 is the row
        /// [1 2 3], with m = 3 the column [1 2 3]'.
        /// </summary>
        public GeneralMatrix(double[] vals, int m) : this(m, m == 0 ? 0 : vals.Length / m)
        {
            for (int i = 0; i < m; i++)
            {
                for (int j = 0; j < A[i].Length; j++)
                {
                    A[i][j] = vals[i + j * m];
                }
            }
        }

        /// <summary>
        /// The rows themselves, not a copy.
        /// </summary>
        public double[][] Array
        {
            get { return A; }
            set { A = value ?? new double[0][]; }
        }

        public int RowDimension
        {
            get { return A.Length; }
        }

        public int ColumnDimension
        {
            get { return A.Length == 0 ? 0 : A[0].Length; }
        }

        public double GetElement(int i, int j)
        {
            return A[i][j];
        }

        public void SetElement(int i, int j, double s)
        {
            A[i][j] = s;
        }

        /// <summary>
        /// Copies X into rows i0 to i1 and columns j0 to j1, both inclusive.
        /// </summary>
        public void SetMatrix(int i0, int i1, int j0, int j1, GeneralMatrix X)
        {
            for (int i = i0; i <= i1; i++)
            {
                for (int j = j0; j <= j1; j++)
                {
                    A[i][j] = X.A[i - i0][j - j0];
                }
            }
        }

        /// <summary>
        /// Rotation by x radians about the X axis, then y about Y, then z about Z (Rz * Ry * Rx).
        /// A row vector v is turned by v * Rotation(...).Transpose(); v * Rotation(...) turns it
        /// the opposite way.
        /// </summary>
        public static GeneralMatrix Rotation(double x, double y, double z)
        {
            double cx = System.Math.Cos(x), sx = System.Math.Sin(x);
            double cy = System.Math.Cos(y), sy = System.Math.Sin(y);
            double cz = System.Math.Cos(z), sz = System.Math.Sin(z);
            return new GeneralMatrix(new[]
            {
                new[] { cz * cy, cz * sy * sx - sz * cx, cz * sy * cx + sz * sx },
                new[] { sz * cy, sz * sy * sx + cz * cx, sz * sy * cx - cz * sx },
                new[] { -sy, cy * sx, cy * cx }
            });
        }

        public GeneralMatrix Transpose()
        {
            var X = new GeneralMatrix(ColumnDimension, RowDimension);
            for (int i = 0; i < RowDimension; i++)
            {
                for (int j = 0; j < ColumnDimension; j++)
                {
                    X.A[j][i] = A[i][j];
                }
            }
            return X;
        }

        public GeneralMatrix Multiply(double s)
        {
            var X = new GeneralMatrix(RowDimension, ColumnDimension);
            for (int i = 0; i < RowDimension; i++)
            {
                for (int j = 0; j < ColumnDimension; j++)
                {
                    X.A[i][j] = A[i][j] * s;
                }
            }
            return X;
        }

        /// <summary>
        /// Adds the one-row matrix t to every row, in place.
        /// </summary>
        public void Translate(GeneralMatrix t)
        {
            foreach (var row in A)
            {
                for (int j = 0; j < row.Length; j++)
                {
                    row[j] += t.A[0][j];
                }
            }
        }

        /// <summary>
        /// The inverse of a square matrix (LU); a singular one gives infinities or NaN.
        /// </summary>
        public GeneralMatrix Inverse()
        {
            return FromMathNet(ToMathNet().Inverse());
        }

        /// <summary>
        /// X with this * X = B; with more rows than columns the least-squares solution (QR).
        /// </summary>
        public GeneralMatrix Solve(GeneralMatrix B)
        {
            return FromMathNet(ToMathNet().QR().Solve(B.ToMathNet()));
        }

        public object Clone()
        {
            var X = new GeneralMatrix(RowDimension, ColumnDimension);
            for (int i = 0; i < RowDimension; i++)
            {
                System.Array.Copy(A[i], X.A[i], A[i].Length);
            }
            return X;
        }

        public static GeneralMatrix operator +(GeneralMatrix m1, GeneralMatrix m2)
        {
            return Combine(m1, m2, 1);
        }

        public static GeneralMatrix operator -(GeneralMatrix m1, GeneralMatrix m2)
        {
            return Combine(m1, m2, -1);
        }

        public static GeneralMatrix operator *(GeneralMatrix m1, GeneralMatrix m2)
        {
            if (m1.ColumnDimension != m2.RowDimension)
            {
                throw new ArgumentException("Matrix inner dimensions must agree.");
            }
            var X = new GeneralMatrix(m1.RowDimension, m2.ColumnDimension);
            for (int i = 0; i < m1.RowDimension; i++)
            {
                for (int j = 0; j < m2.ColumnDimension; j++)
                {
                    double s = 0;
                    for (int k = 0; k < m1.ColumnDimension; k++)
                    {
                        s += m1.A[i][k] * m2.A[k][j];
                    }
                    X.A[i][j] = s;
                }
            }
            return X;
        }

        private static GeneralMatrix Combine(GeneralMatrix m1, GeneralMatrix m2, double sign)
        {
            if (m1.RowDimension != m2.RowDimension || m1.ColumnDimension != m2.ColumnDimension)
            {
                throw new ArgumentException("Matrix dimensions must agree.");
            }
            var X = new GeneralMatrix(m1.RowDimension, m1.ColumnDimension);
            for (int i = 0; i < m1.RowDimension; i++)
            {
                for (int j = 0; j < m1.ColumnDimension; j++)
                {
                    X.A[i][j] = m1.A[i][j] + sign * m2.A[i][j];
                }
            }
            return X;
        }

        private Matrix<double> ToMathNet()
        {
            return Matrix<double>.Build.DenseOfRowArrays(A);
        }

        private static GeneralMatrix FromMathNet(Matrix<double> m)
        {
            return new GeneralMatrix(m.ToRowArrays());
        }
    }
}
