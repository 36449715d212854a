/*
 * Describes a camera sensor and its physical size for XML serialization, with value equality so
 * equal descriptions match in comparisons and hashed collections. SensorInfo stores the size's
 * name as an attribute. The XmlSerializer skips the SensorSizeInfo object itself and leaves it
 * unset on load.
 */
using System.Xml.Serialization;

namespace Telviren.SDK.Data.Types
{
    public class SensorInfo
    {
        //Identification
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string Manufacturer { get; set; }
        [XmlAttribute]
        public string SensorSizeInfoName { get; set; }
        [XmlIgnore]
        public SensorSizeInfo SensorSizeInfo { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            var si = obj as SensorInfo;
            if (si == null)
            {
                return false;
            }
            // The static object.Equals handles a null size on either side, and otherwise defers to
            // SensorSizeInfo.Equals.
            return si.Name == Name &&
                   si.Manufacturer == Manufacturer &&
                   si.SensorSizeInfoName == SensorSizeInfoName &&
                   Equals(si.SensorSizeInfo, SensorSizeInfo);
        }

        public override int GetHashCode()
        {
            // Value-based hash over the same fields that Equals compares.
            unchecked
            {
                // Each field is folded in as hash * 31 plus its own hash, with 0 for null.
                // unchecked lets the products wrap instead of throwing.
                int hash = 17;
                hash = hash * 31 + (Name != null ? Name.GetHashCode() : 0);
                hash = hash * 31 + (Manufacturer != null ? Manufacturer.GetHashCode() : 0);
                hash = hash * 31 + (SensorSizeInfoName != null ? SensorSizeInfoName.GetHashCode() : 0);
                hash = hash * 31 + (SensorSizeInfo != null ? SensorSizeInfo.GetHashCode() : 0);
                return hash;
            }
        }
    }

    public class SensorSizeInfo
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public double Width { get; set; }
        [XmlAttribute]
        public double Height { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            var ssi = obj as SensorSizeInfo;
            if (ssi == null)
            {
                return false;
            }
            return ssi.Name == Name && ssi.Width == Width &&
                   ssi.Height == Height;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + (Name != null ? Name.GetHashCode() : 0);
                // Negative zero equals 0 under ==, so it is replaced by 0.0 to give both the same
                // hash. This keeps GetHashCode consistent with Equals.
                hash = hash * 31 + (Width == 0 ? 0.0 : Width).GetHashCode();
                hash = hash * 31 + (Height == 0 ? 0.0 : Height).GetHashCode();
                return hash;
            }
        }
    }
}
