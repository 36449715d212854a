/*
 * Carries an optional id string on tag 1, latitude, longitude and altitude on tags 2 to 4, yaw,
 * pitch and roll on tags 5 to 7, and a ulong timestamp on tag 8, as a protobuf-net message. The
 * string keeps null, and each number keeps a null nullable field, to mean absent. Each getter
 * substitutes "" or 0, and each Specified property reports or toggles that state. All these
 * properties are XmlIgnore, so XmlSerializer leaves them out.
 */
using ProtoBuf;
using System.Xml.Serialization;

namespace Telviren.SDK.ProtocolBuffers
{
    [System.Serializable]
    [ProtoContract(Name = @"Walker")]
    public partial class Walker : IExtensible
    {

        private string _idWalker;
        [ProtoMember(1, IsRequired = false, Name = @"idWalker", DataFormat = ProtoBuf.DataFormat.Default)]
        [XmlIgnore]
        public string idWalker
        {
            // Never returns null: an unset id reads as "", the same as an id deliberately set to
            // "", and only idWalkerSpecified separates them.
            get { return _idWalker ?? ""; }
            set { _idWalker = value; }
        }

        [XmlIgnore]
        public bool idWalkerSpecified
        {
            get { return _idWalker != null; }
            // Worked example: with no id, idWalkerSpecified = true stores "" and tag 1 is then
            // encoded empty. Setting it to false drops any id back to null. A request that matches
            // the current state is ignored.
            set { if (value == (_idWalker == null)) _idWalker = value ? idWalker : null; }
        }

        [ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"latitude", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [XmlIgnore]
        public double latitude
        {
            get { return _latitude ?? default(double); }
            set { _latitude = value; }
        }
        /// <summary>
        /// Presence of latitude is exposed only through this nullable field and latitudeSpecified;
        /// unlike LadybugImageInfo, this class has no ShouldSerialize or Reset methods.
        /// </summary>
        private double? _latitude;
        [XmlIgnore]
        public bool latitudeSpecified
        {
            get { return _latitude != null; }
            // Setting true on an unset latitude stores 0.0, which then counts as present; setting
            // false discards whatever was stored.
            set { if (value == (_latitude == null)) _latitude = value ? latitude : null; }
        }


        [ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"longitude", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [XmlIgnore]
        public double longitude
        {
            get { return _longitude ?? default(double); }
            set { _longitude = value; }
        }
        private double? _longitude;
        [XmlIgnore]
        public bool longitudeSpecified
        {
            get { return _longitude != null; }
            set { if (value == (_longitude == null)) _longitude = value ? longitude : null; }
        }


        [ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"altitude", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [XmlIgnore]
        public double altitude
        {
            get { return _altitude ?? default(double); }
            set { _altitude = value; }
        }
        private double? _altitude;
        [XmlIgnore]
        public bool altitudeSpecified
        {
            get { return _altitude != null; }
            set { if (value == (_altitude == null)) _altitude = value ? altitude : null; }
        }


        /// <summary>
        /// Yaw, pitch and roll follow the same scheme, each with its own flag, so an orientation
        /// can be partly present.
        /// </summary>
        [ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"yaw", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [XmlIgnore]
        public double yaw
        {
            get { return _yaw ?? default(double); }
            set { _yaw = value; }
        }
        private double? _yaw;
        [XmlIgnore]
        public bool yawSpecified
        {
            get { return _yaw != null; }
            set { if (value == (_yaw == null)) _yaw = value ? yaw : null; }
        }


        [ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"pitch", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [XmlIgnore]
        public double pitch
        {
            get { return _pitch ?? default(double); }
            set { _pitch = value; }
        }
        private double? _pitch;
        [XmlIgnore]
        public bool pitchSpecified
        {
            get { return _pitch != null; }
            set { if (value == (_pitch == null)) _pitch = value ? pitch : null; }
        }


        [ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"roll", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [XmlIgnore]
        public double roll
        {
            get { return _roll ?? default(double); }
            set { _roll = value; }
        }
        private double? _roll;
        [XmlIgnore]
        public bool rollSpecified
        {
            get { return _roll != null; }
            set { if (value == (_roll == null)) _roll = value ? roll : null; }
        }

        /// <summary>
        /// The only 64-bit unsigned field here. An unset timestamp reads as 0, so a stored 0 can be
        /// recognised only through timestampSpecified.
        /// </summary>
        [ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"timestamp", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        [XmlIgnore]
        public ulong timestamp
        {
            get { return _timestamp ?? default(ulong); }
            set { _timestamp = value; }
        }
        private ulong? _timestamp;
        [XmlIgnore]
        public bool timestampSpecified
        {
            get { return _timestamp != null; }
            set { if (value == (_timestamp == null)) _timestamp = value ? timestamp : null; }
        }



        /// <summary>
        /// Created on demand when createIfMissing is true; it holds tags this contract does not
        /// map.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
