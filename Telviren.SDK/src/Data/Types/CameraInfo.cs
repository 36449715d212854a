using System.Xml.Serialization;

namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// Only the names are written to XML; SensorInfo must be looked up and set again after loading.
    /// </summary>
    public class CameraInfo
    {
        #region Public properties

        /// <summary>
        /// Name
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Sensor name referenced
        /// </summary>
        [XmlAttribute]
        public string SensorInfoName { get; set; }

        #endregion Public properties

        #region Non serializable properties

        // These are the objects themselves and are not serialized
        // Instead, the name of the object is serialized and then the entire
        // object can be looked up using the above names.

        /// <summary>
        /// Sensor info
        /// </summary>
        [XmlIgnore]
        public SensorInfo SensorInfo { get; set; }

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

            var other = obj as CameraInfo;
            if (other == null)
            {
                return false;
            }

            // The other instance may have no SensorInfo, which is the state straight after
            // deserialization.
            return
                other.Name == this.Name
                && other.SensorInfoName == this.SensorInfoName
                && object.Equals(other.SensorInfo, this.SensorInfo);
        }

        /// <summary>
        /// Generate hash for the object
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Name, SensorInfoName or SensorInfo may be null.
            return (Name == null ? 0 : Name.GetHashCode())
                + (SensorInfoName == null ? 0 : SensorInfoName.GetHashCode())
                + (this.SensorInfo == null ? 0 : this.SensorInfo.GetHashCode());
        }

        #endregion Overriden methods
    }
}
