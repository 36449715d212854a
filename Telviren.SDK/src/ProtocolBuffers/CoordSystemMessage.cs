/*
 * Describes a coordinate system as a protobuf-net message. It has six optional strings on tags 1,
 * 6, 7, 8, 9 and 18 (name, spheroid, datum, prime meridian, projection and unit of measure) and a
 * bool on tag 30. A null private field means a string is unset; its getter turns that into "", and
 * the paired Specified property reports or toggles the null state. Every public property is marked
 * XmlIgnore, so XmlSerializer writes none of them and XmlType only supplies the type name.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace Telviren.SDK.ProtocolBuffers
{
    [System.Serializable]
    [ProtoContract(Name = @"CoordSystem")]
    [XmlType(TypeName = "CoordSystem")]
    public partial class CoordSystemMessage : IExtensible
    {
        private string _Name;

        private string _Spheroid;
        private string _Datum;
        private string _PrimeMeridian;
        private string _Projection;
        private string _UnitOfMeasure;
        private bool _DeprecatedBehaviour;

        /// <summary>
        /// Stores each argument directly in its field. A null argument leaves that member unset
        /// (its Specified property false), while an empty string counts as set.
        /// </summary>
        public CoordSystemMessage(string name, string spher, string datum, string primeMer, string proj, string unit, bool eDeprecatedBehaviour)
        {
            _Name = name;
            
            _Spheroid = spher;
            _Datum = datum;
            _PrimeMeridian = primeMer;
            _Projection = proj;
            _UnitOfMeasure = unit;
            _DeprecatedBehaviour = eDeprecatedBehaviour;
        }

        /// <summary>
        /// Leaves every string null and so unset, and DeprecatedBehaviour false; this is the state
        /// a decoder starts from before applying tags.
        /// </summary>
        public CoordSystemMessage()
        {

        }

        [ProtoMember(1, IsRequired = false, Name = @"Name", DataFormat = ProtoBuf.DataFormat.Default)]
        [XmlIgnore]
        public string Name
        {
            // Reading Name never yields null, so it cannot be used to test presence; NameSpecified
            // does that.
            get { return _Name ?? ""; }
            set { _Name = value; }
        }

        [XmlIgnore]
        public bool NameSpecified
        {
            get { return _Name != null; }
            // Worked example: with _Name null, NameSpecified = true stores "" and tag 1 is then
            // encoded empty. Setting it to false later puts null back. Setting true again while a
            // name is held changes nothing, because the requested state already matches.
            set { if (value == (_Name == null)) _Name = value ? Name : null; }
        }
        

        [ProtoMember(6, IsRequired = false, Name = @"Spheroid", DataFormat = ProtoBuf.DataFormat.Default)]
        [XmlIgnore]
        public string Spheroid
        {
            // The same null-means-unset rule applies to Spheroid, Datum, PrimeMeridian, Projection
            // and UnitOfMeasure, each with its own Specified flag, so any subset may be present.
            get { return _Spheroid ?? ""; }
            set { _Spheroid = value; }
        }

        [XmlIgnore]
        public bool SpheroidSpecified
        {
            get { return _Spheroid != null; }
            set { if (value == (_Spheroid == null)) _Spheroid = value ? Spheroid : null; }
        }

        [ProtoMember(7, IsRequired = false, Name = @"Datum", DataFormat = ProtoBuf.DataFormat.Default)]
        [XmlIgnore]
        public string Datum
        {
            get { return _Datum ?? ""; }
            set { _Datum = value; }
        }

        [XmlIgnore]
        public bool DatumSpecified
        {
            get { return _Datum != null; }
            set { if (value == (_Datum == null)) _Datum = value ? Datum : null; }
        }
        
        [ProtoMember(8, IsRequired = false, Name = @"PrimeMeridian", DataFormat = ProtoBuf.DataFormat.Default)]
        [XmlIgnore]
        public string PrimeMeridian
        {
            get { return _PrimeMeridian ?? ""; }
            set { _PrimeMeridian = value; }
        }

        [XmlIgnore]
        public bool PrimeMeridianSpecified
        {
            get { return _PrimeMeridian != null; }
            set { if (value == (_PrimeMeridian == null)) _PrimeMeridian = value ? PrimeMeridian : null; }
        }
        

        [ProtoMember(9, IsRequired = false, Name = @"Projection", DataFormat = ProtoBuf.DataFormat.Default)]
        [XmlIgnore]
        public string Projection
        {
            get { return _Projection ?? ""; }
            set { _Projection = value; }
        }

        [XmlIgnore]
        public bool ProjectionSpecified
        {
            get { return _Projection != null; }
            set { if (value == (_Projection == null)) _Projection = value ? Projection : null; }
        }
        

        [ProtoMember(18, IsRequired = false, Name = @"UnitOfMeasure", DataFormat = ProtoBuf.DataFormat.Default)]
        [XmlIgnore]
        public string UnitOfMeasure
        {
            get { return _UnitOfMeasure ?? ""; }
            set { _UnitOfMeasure = value; }
        }

        [XmlIgnore]
        public bool UnitOfMeasureSpecified
        {
            get { return _UnitOfMeasure != null; }
            set { if (value == (_UnitOfMeasure == null)) _UnitOfMeasure = value ? UnitOfMeasure : null; }
        }
        

        /// <summary>
        /// Unlike the strings, this has no Specified companion, so a false value and an absent tag
        /// 30 cannot be told apart once decoded.
        /// </summary>
        [ProtoMember(30, IsRequired = false, Name = @"DeprecatedBehaviour", DataFormat = ProtoBuf.DataFormat.Default)]
        [XmlIgnore]
        public bool DeprecatedBehaviour
        {
            get { return _DeprecatedBehaviour; }
            set { _DeprecatedBehaviour = value; }
        }
        
        /// <summary>
        /// Created on demand by Extensible.GetExtensionObject when createIfMissing is true; it
        /// holds tags the contract does not map.
        /// </summary>
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
