using Telviren.SDK.Data.Types;

namespace Telviren.SDK.Math.Gis
{
    /// <summary>
    /// Local east-north-up frame, in meters, on the WGS84 ellipsoid at an anchor point. Matrices
    /// hold one point per row: latitude, longitude, altitude on the geographic side; east, north,
    /// up on the local side.
    /// </summary>
    public class TransformModel
    {
        private const double A = 6378137.0;
        private const double INVF = 298.257223563;

        private readonly GeneralMatrix _origin;
        /// <summary>
        /// Rows are the east, north and up axes in earth-centred coordinates.
        /// </summary>
        private readonly GeneralMatrix _axes;

        /// <summary>
        /// anchor is a one-row matrix of latitude, longitude and altitude.
        /// </summary>
        public TransformModel(GeneralMatrix anchor)
        {
            _origin = Ecef(anchor.GetElement(0, 0), anchor.GetElement(0, 1), anchor.GetElement(0, 2));

            double phi = anchor.GetElement(0, 0) * System.Math.PI / 180.0;
            double lambda = anchor.GetElement(0, 1) * System.Math.PI / 180.0;
            double sinPhi = System.Math.Sin(phi), cosPhi = System.Math.Cos(phi);
            double sinLambda = System.Math.Sin(lambda), cosLambda = System.Math.Cos(lambda);
            _axes = new GeneralMatrix(new[]
            {
                new[] { -sinLambda, cosLambda, 0 },
                new[] { -sinPhi * cosLambda, -sinPhi * sinLambda, cosPhi },
                new[] { cosPhi * cosLambda, cosPhi * sinLambda, sinPhi }
            });
        }

        /// <summary>
        /// Geographic rows to local east, north, up rows.
        /// </summary>
        public GeneralMatrix Project(GeneralMatrix geographic)
        {
            var ecef = new GeneralMatrix(geographic.RowDimension, 3);
            for (int i = 0; i != geographic.RowDimension; i++)
            {
                ecef.SetMatrix(i, i, 0, 2, Ecef(geographic.GetElement(i, 0), geographic.GetElement(i, 1), geographic.GetElement(i, 2)));
            }
            ecef.Translate(_origin.Multiply(-1));
            return ecef * _axes.Transpose();
        }

        /// <summary>
        /// Local east, north, up rows back to geographic rows.
        /// </summary>
        public GeneralMatrix ReProject(GeneralMatrix local)
        {
            var ecef = local * _axes.Transpose().Inverse();
            ecef.Translate(_origin);
            var result = new GeneralMatrix(local.RowDimension, 3);
            for (int i = 0; i != local.RowDimension; i++)
            {
                double lat = 0, lon = 0, h = 0;
                Transform.ecef2geographic(ecef.GetElement(i, 0), ecef.GetElement(i, 1), ecef.GetElement(i, 2), A, INVF, ref lat, ref lon, ref h);
                result.SetElement(i, 0, lat);
                result.SetElement(i, 1, lon);
                result.SetElement(i, 2, h);
            }
            return result;
        }

        private static GeneralMatrix Ecef(double lat, double lon, double h)
        {
            double x = 0, y = 0, z = 0;
            Transform.geographic2ecef(lat, lon, h, A, INVF, ref x, ref y, ref z);
            return new GeneralMatrix(new[] { x, y, z }, 1);
        }
    }
}
