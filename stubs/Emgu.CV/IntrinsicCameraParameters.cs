// Stand-in for Emgu CV 2.x: the intrinsic parameters of a camera and its undistortion maps.
namespace Emgu.CV
{
    public class IntrinsicCameraParameters
    {
        /// <summary>
        /// The 3 x 3 camera matrix: fx, 0, cx / 0, fy, cy / 0, 0, 1.
        /// </summary>
        public Matrix<double> IntrinsicMatrix { get; set; }

        /// <summary>
        /// k1, k2, p1, p2 and, where given, k3 to k6 of the radial and tangential distortion,
        /// one per row.
        /// </summary>
        public Matrix<double> DistortionCoeffs { get; set; }

        /// <summary>
        /// For each pixel of the undistorted width x height image, where its point lies in the
        /// distorted image (mapX: column, mapY: row), for CvInvoke.cvRemap.
        /// </summary>
        public void InitUndistortMap(int width, int height, out Matrix<float> mapX, out Matrix<float> mapY)
        {
            double[,] k = IntrinsicMatrix.Data;
            double fx = k[0, 0], fy = k[1, 1], cx = k[0, 2], cy = k[1, 2];
            var d = new double[8];
            for (int i = 0; i < d.Length && i < DistortionCoeffs.Data.Length; i++)
                d[i] = DistortionCoeffs.Data[i / DistortionCoeffs.Data.GetLength(1), i % DistortionCoeffs.Data.GetLength(1)];

            mapX = new Matrix<float>(height, width);
            mapY = new Matrix<float>(height, width);
            for (int v = 0; v < height; v++)
            {
                for (int u = 0; u < width; u++)
                {
                    double x = (u - cx) / fx, y = (v - cy) / fy;
                    double r2 = x * x + y * y;
                    double radial = (1 + r2 * (d[0] + r2 * (d[1] + r2 * d[4]))) / (1 + r2 * (d[5] + r2 * (d[6] + r2 * d[7])));
                    double xd = x * radial + 2 * d[2] * x * y + d[3] * (r2 + 2 * x * x);
                    double yd = y * radial + d[2] * (r2 + 2 * y * y) + 2 * d[3] * x * y;
                    mapX.Data[v, u] = (float)(fx * xd + cx);
                    mapY.Data[v, u] = (float)(fy * yd + cy);
                }
            }
        }
    }
}
