using System.Xml.Serialization;

namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// Sensor description; only the attribute fields are serialized to XML.
    /// </summary>
    public class SensorInfo
    {
        //Identification
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string Manufacturer { get; set; }
        [XmlAttribute]
        public string SensorSizeInfoName { get; set; }
        /// <summary>
        /// Not written to XML, so after loading it stays null until set through SensorSizeInfoName
        /// or another path.
        /// </summary>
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
            // Equality covers the size object too, and two nulls count as equal.
            return si.Name == Name &&
                   si.Manufacturer == Manufacturer &&
                   si.SensorSizeInfoName == SensorSizeInfoName &&
                   Equals(si.SensorSizeInfo, SensorSizeInfo);
        }

        public override int GetHashCode()
        {
            // Reference-based hash, so equal instances can hash differently in dictionaries and
            // sets.
            return base.GetHashCode();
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
            // Width and Height are compared exactly as doubles.
            return ssi.Name == Name && ssi.Width == Width &&
                   ssi.Height == Height;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
