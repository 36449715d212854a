using System;
using System.Xml.Serialization;

namespace Telviren.SDK.Data.Types
{
    [Serializable]
    public class CameraLensInfo
    {
        #region Public properties

        /// <summary>
        /// Unique name
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Camera info name
        /// </summary>
        [XmlAttribute]
        public string CameraInfoName { get; set; }

        /// <summary>
        /// Lens info name
        /// </summary>
        [XmlAttribute]
        public string LensInfoName { get; set; }

        #endregion Public properties

        #region Non serializable properties

        // These are the objects themselves and are not serialized
        // Instead, the name of the object is serialized and then the entire
        // object can be looked up using the above names.

        /// <summary>
        /// Camera info
        /// </summary>
        [XmlIgnore]
        public CameraInfo CameraInfo { get; set; }

        /// <summary>
        /// Lens info
        /// </summary>
        [XmlIgnore]
        public LensInfo LensInfo { get; set; }

        #endregion Non serializable properties

        #region Overriden methods

        /// <summary>
        /// Equalse implementation
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var other = obj as CameraLensInfo;
            if (other == null)
            {
                return false;
            }

            // Two instances whose LensInfo or CameraInfo is still unresolved never compare equal,
            // even to themselves.
            return
                other.Name == this.Name
                && other.CameraInfoName == this.CameraInfoName
                && other.LensInfoName == this.LensInfoName
                && other.LensInfo != null && other.LensInfo.Equals(this.LensInfo)
                && other.CameraInfo != null && other.CameraInfo.Equals(this.CameraInfo);
        }

        /// <summary>
        /// Generate hash for the object
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Built from the names that Equals compares, so instances that Equals calls equal
            // hash alike.
            return (Name == null ? 0 : Name.GetHashCode())
                + (CameraInfoName == null ? 0 : CameraInfoName.GetHashCode())
                + (LensInfoName == null ? 0 : LensInfoName.GetHashCode());
        }

        /// <summary>
        /// Returns degrees, or -1 when the lens or sensor objects are not resolved. Width and focal
        /// length must share a unit; a width of 36 with f = 18 gives 2 * atan(1) = 90 degrees.
        /// </summary>
        public double GetHorizontalFov()
        {
            if (CanComputeFov())
            {
                // Horizontal FOV = 2 * arctan(d / (2 * f))
                var f = this.LensInfo.FocalLength;
                var d = this.CameraInfo.SensorInfo.SensorSizeInfo.Width;
                return 180 / System.Math.PI * 2 * System.Math.Atan(d / (2 * f));
            }

            return -1;
        }

        /// <summary>
        /// Same formula as the horizontal case, using the sensor height; -1 means it could not be
        /// computed.
        /// </summary>
        public double GetVerticalFov()
        {
            if (CanComputeFov())
            {
                var f = this.LensInfo.FocalLength;
                var d = this.CameraInfo.SensorInfo.SensorSizeInfo.Height;
                return 180 / System.Math.PI * 2 * System.Math.Atan(d / (2 * f));
            }

            return -1;
        }

        /// <summary>
        /// Checks only for nulls; a focal length of zero is not caught by this test.
        /// </summary>
        private bool CanComputeFov()
        {
            return
                this.LensInfo != null
                && this.CameraInfo != null
                && this.CameraInfo.SensorInfo != null
                && this.CameraInfo.SensorInfo.SensorSizeInfo != null;
        }

        #endregion Overriden methods
    }
}
