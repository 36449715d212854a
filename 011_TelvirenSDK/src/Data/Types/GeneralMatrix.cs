using System;

namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// Dense matrix of doubles, stored by rows. A camera window keeps its intrinsic matrix and
    /// distortion coefficients in it, so it goes to XML as its Array of rows.
    /// </summary>
    [Serializable]
    public class GeneralMatrix
    {
        private double[][] A;

        public GeneralMatrix() : this(0, 0)
        {
        }

        /// <summary>
        /// An m by n matrix of zeros.
        /// </summary>
        public GeneralMatrix(int m, int n)
        {
            A = new double[m][];
            for (int i = 0; i < m; i++)
            {
                A[i] = new double[n];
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
    }
}
