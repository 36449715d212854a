/*
 * Removes lens distortion from bitmaps using OpenCV remap tables built from a camera's intrinsic
 * matrix and distortion coefficients. Setup is driven lazily by a small state machine. The
 * directory constructor starts by reading those matrices from the recording's setup file for one
 * stream index, while the matrix constructor skips that step. The first Rectify call then builds
 * the remap tables for that bitmap's size. Rectify re-enters itself after each setup step until
 * the state is READY or FAILED, and once FAILED every later call returns a failed result without
 * retrying.
 */
using Emgu.CV.Structure;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Decoding;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Emgu.CV;
using Telviren.SDK.Decoding.Interfaces;

namespace Telviren.SDK.Decoding.Rectification
{
    public class OpenCVRemapper : IImageRectifier
    {
        private enum State
        {
            BUILD_MATRICES,
            BUILD_MAP,
            READY,
            FAILED
        }

        /// <summary>
        /// Setup progress moves only forward, from BUILD_MATRICES to BUILD_MAP to READY; any error
        /// sets FAILED, and no code path leaves FAILED.
        /// </summary>
        private State _state;

        /// <summary>
        /// Per-pixel source x and y coordinates filled by BuildMap; they match the size of the
        /// first rectified bitmap and are not rebuilt for bitmaps of other sizes.
        /// </summary>
        private Matrix<float> _mapx;

        private Matrix<float> _mapy;

        private GeneralMatrix _intrinsicGM;

        private GeneralMatrix _distortionGM;

        /// <summary>
        /// Fixed-size buffers that SetMatrix fills from the GeneralMatrix fields before they are
        /// wrapped as Emgu matrices.
        /// </summary>
        private double[,] _intrinsic;

        private double[,] _distortion;

        /// <summary>
        /// Last setup error text, returned as the result message while FAILED; it stays "NONE"
        /// until a failure writes it.
        /// </summary>
        private string _err;

        private DirectoryInfo _recordingDirectory;

        private int _streamindex;

        public void Dispose()
        {
        }

        private void BuildMatrices()
        {
            CameraServerConfiguration cameraServerConfiguration;
            CameraWindow cameraWindow;
            try
            {
                cameraServerConfiguration =
                    CameraServerConfiguration.CreateFromFile(
                        Path.Combine(_recordingDirectory.FullName, "setup.hsf"));
                // Takes the first camera window, searching all servers in order, whose stream
                // index matches; the cast throws if that window is not a CameraWindow, and the
                // catch turns that into FAILED.
                foreach (CameraServer cameraServer in cameraServerConfiguration.CameraServers)
                {
                    cameraWindow =
                        (CameraWindow) cameraServer.CameraWindowConfig.CameraWindowCollection.Where(
                            (ICameraWindow x) => x.StreamIndex == _streamindex).FirstOrDefault();
                    if (cameraWindow != null)
                    {
                        _intrinsicGM = cameraWindow.IntrinsicMatrix;
                        _distortionGM = cameraWindow.DistortionCoeffs;
                        _state = State.BUILD_MAP;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                _err =
                    "OpenCVRemapper initialization failed [OpenCVRemapper::OpenCVRemapper] failed due to : " +
                    ex.ToString();
                _state = State.FAILED;
                Console.WriteLine(_err);
            }
            // Also reached when no window matched: the state is then still BUILD_MATRICES and
            // becomes FAILED, with _err left unchanged.
            if (_state != State.BUILD_MAP)
            {
                _state = State.FAILED;
            }
        }

        public OpenCVRemapper(DirectoryInfo recordingDirectory, int streamIndex)
        {
            _intrinsic = new double[3, 3];
            _distortion = new double[8, 1];
            _err = "NONE";
            _state = State.BUILD_MATRICES;
            _recordingDirectory = recordingDirectory;
            _streamindex = streamIndex;
        }

        public OpenCVRemapper(GeneralMatrix intrinsic, GeneralMatrix distortion)
        {
            _intrinsic = new double[3, 3];
            _distortion = new double[8, 1];
            _err = "NONE";
            _intrinsicGM = intrinsic;
            _distortionGM = distortion;
            _state = State.BUILD_MAP;
        }

        /// <summary>
        /// Replaces the caller's bitmap only on success, disposing the original first; on failure
        /// or in FAILED state the reference is left as passed.
        /// </summary>
        public void RectifyInplace(ref Bitmap bitmap)
        {
            if (_state != State.FAILED)
            {
                IImageRectificationResult imageRectificationResult = this.Rectify(bitmap);
                if (imageRectificationResult.Succes)
                {
                    imageRectificationResult.Original.Dispose();
                    bitmap = imageRectificationResult.Rectified;
                }
            }
        }

        private void BuildMap(Size size)
        {
            try
            {
                // SetMatrix copies by the GeneralMatrix's own dimensions, so a 5x1 distortion
                // vector fills the first five of the eight rows and leaves the rest zero, while a
                // larger matrix throws and the catch sets FAILED.
                this.SetMatrix(this._intrinsic, this._intrinsicGM);
                IntrinsicCameraParameters intrinsicCameraParameters = new IntrinsicCameraParameters();
                intrinsicCameraParameters.IntrinsicMatrix = new Matrix<double>(this._intrinsic);
                this.SetMatrix(this._distortion, this._distortionGM);
                intrinsicCameraParameters.DistortionCoeffs = new Matrix<double>(this._distortion);
                intrinsicCameraParameters.InitUndistortMap(size.Width, size.Height, out this._mapx, out this._mapy);
                this._state = State.READY;
            }
            catch (Exception ex)
            {
                this._err = "Building of the remap [OpenCVRemapper::BuildMap] failed due to : " + ex.ToString();
                this._state = State.FAILED;
                Console.WriteLine(this._err);
            }
        }

        public IImageRectificationResult Rectify(Bitmap bitmap)
        {
            OpenCVRemapper.ImageRectificationResult imageRectificationResult =
                new OpenCVRemapper.ImageRectificationResult();
            imageRectificationResult.Succes = true;
            imageRectificationResult.Original = bitmap;
            try
            {
                switch (this._state)
                {
                    case State.BUILD_MATRICES:
                        this.BuildMatrices();
                        // Re-entering lets the next state run in the same call; each step moves
                        // the state forward, so this ends after at most two nested calls.
                        return this.Rectify(bitmap);
                    case State.BUILD_MAP:
                        this.BuildMap(bitmap.Size);
                        return this.Rectify(bitmap);
                    case State.FAILED:
                        imageRectificationResult.Message = this._err;
                        imageRectificationResult.Succes = false;
                        return imageRectificationResult;
                    case State.READY:
                    {
                        Image<Bgr, byte> image = new Image<Bgr, byte>(bitmap);
                        Image<Bgr, byte> remapped = image.Clone();
                        CvInvoke.cvRemap(image.Ptr, remapped.Ptr, this._mapx.Ptr, this._mapy.Ptr, 8, default(MCvScalar));
                        // Rectified is a new bitmap and Original is the caller's bitmap, so both
                        // are left for the caller to dispose.
                        Bitmap rectified = remapped.ToBitmap();
                        image.Dispose();
                        remapped.Dispose();
                        imageRectificationResult.Rectified = rectified;
                        imageRectificationResult.Message = "Succes";
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                imageRectificationResult.Succes = false;
                imageRectificationResult.Message =
                    "Rectification failed at IImageRectificationResult Rectify(System.Drawing.Bitmap bitmap) [err]" +
                    ex.ToString();
                // An error here also switches the instance to FAILED, so later calls return _err
                // rather than this message.
                this._state = State.FAILED;
            }
            return imageRectificationResult;
        }

        private void SetMatrix(double[,] opencv, GeneralMatrix gm)
        {
            for (int i = 0; i != gm.RowDimension; i++)
            {
                for (int j = 0; j != gm.ColumnDimension; j++)
                {
                    opencv[i, j] = gm.GetElement(i, j);
                }
            }
        }

        /// <summary>
        /// Inverse of SetMatrix: creates a GeneralMatrix with the Emgu matrix's row and column
        /// counts and copies each element.
        /// </summary>
        private GeneralMatrix MatrixToGeneralMatrix(Matrix<double> input)
        {
            MCvMat mCvMat = input.MCvMat;
            GeneralMatrix generalMatrix = new GeneralMatrix(mCvMat.rows, mCvMat.cols);
            for (int i = 0; i != mCvMat.rows; i++)
            {
                for (int j = 0; j != mCvMat.cols; j++)
                {
                    generalMatrix.SetElement(i, j, (double) input.Data.GetValue(i, j));
                }
            }
            return generalMatrix;
        }

        private class ImageRectificationResult : IImageRectificationResult
        {
            public bool Succes { get; set; }

            public string Message { get; set; }

            public Bitmap Original { get; set; }

            public Bitmap Rectified { get; set; }
        }
    }
}
