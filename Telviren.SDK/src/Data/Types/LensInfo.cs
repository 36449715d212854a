using System.Xml.Serialization;

namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// Lens description; CameraLensInfo refers to it by Name.
    /// </summary>
    public class LensInfo
    {
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Focal length, in the unit of the sensor size.
        /// </summary>
        [XmlAttribute]
        public double FocalLength { get; set; }

        public override bool Equals(object obj)
        {
            var li = obj as LensInfo;
            if (li == null)
            {
                return false;
            }
            return li.Name == Name && li.FocalLength == FocalLength;
        }

        public override int GetHashCode()
        {
            // Value-based hash over the same fields that Equals compares.
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + (Name != null ? Name.GetHashCode() : 0);
                hash = hash * 31 + (FocalLength == 0 ? 0.0 : FocalLength).GetHashCode();
                return hash;
            }
        }
    }
}
