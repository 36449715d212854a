namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// Defines the type of camera source to use
    /// </summary>
    public class CameraTypes
    {
        /// <summary>
        /// Axis camera
        /// </summary>
        public const string AXIS = "Axis";

        /// <summary>
        /// These values are stored in CameraWindow.CameraType as plain strings, so renaming a value
        /// breaks configurations that were already saved.
        /// </summary>
        public const string SINGLE_AXIS = "Single Axis";

        /// <summary>
        /// Flir camera
        /// </summary>
        public const string FLIR = "Flir";

        /// <summary>
        /// iqeye camera
        /// </summary>
        public const string IQEYE = "IQeye";

        /// <summary>
        /// mobotix camera
        /// </summary>
        public const string MOBOTIX = "Mobotix";

        /// <summary>
        /// sony camera
        /// </summary>
        public const string SONY = "Sony";

        /// <summary>
        /// The spaces inside some values are part of the stored text and must be kept.
        /// </summary>
        public const string UEYE = "uEye";

        /// <summary>
        /// LadyBug spherical camera
        /// </summary>
        public const string LADYBUG = "LadyBug";

        /// <summary>
        /// Processed LadyBug camera
        /// </summary>
        public const string PROCESSED_LADYBUG = "ProcessedLadyBug";

        /// <summary>
        /// Prosilica cameras
        /// </summary>
        public const string PROSILICA = "Prosilica";

        /// <summary>
        /// Arecont camera
        /// </summary>
        public const string ARECONT = "Arecont";

        /// <summary>
        /// Web cameras
        /// </summary>
        public const string WEBCAM = "WebCam";

        public const string SENSORAY = "Sensoray";

        /// <summary>
        /// Thermal cameras
        /// </summary>
        public const string XENICS = "Xenics";

        /// <summary>
        /// Virtual camera
        /// </summary>
        public const string VIRTUALCAM = "VirtualCam";

        /// <summary>
        /// Test Camera
        /// </summary>
        public const string TESTCAM = "Test camera";

        public const string SAMSUNG_PTZ = "SamsungPTZ";

        /// <summary>
        /// RTSP Stream
        /// </summary>
        public const string RTSP = "RTSP";

        /// <summary>
        /// Null image
        /// </summary>
        public const string NULLIMAGE = "Null image";
    }
}
