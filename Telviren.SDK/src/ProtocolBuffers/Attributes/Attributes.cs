/*
 * Defines two protobuf-net message contracts: Attribute, which carries an optional Id, a required
 * type tag and an optional nested GenericAttributeMessage on tag 101, and the key/value message it
 * nests. A null private field means Id is unset. The getter turns that null into "", and
 * IdSpecified, ShouldSerializeId and ResetId all read or change that same field. Each class keeps
 * an extension object for tags it has no member for.
 */
using ProtoBuf;



namespace Telviren.SDK.ProtocolBuffers.Attributes
{
    [System.Serializable]
    [ProtoContract(Name = @"Attribute")]
    public class Attribute : IExtensible
    {

        private string _Id;
        [ProtoMember(1, IsRequired = false, Name = @"Id", DataFormat = ProtoBuf.DataFormat.Default)]
        public string Id
        {
            // Never returns null, so reading Id cannot show whether it was set; IdSpecified
            // answers that.
            get { return _Id ?? ""; }
            set { _Id = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        public bool IdSpecified
        {
            get { return _Id != null; }
            // Changes the field only when the requested state differs from the current one.
            // Setting true on an unset Id stores "" (the getter's fallback), so the empty Id is
            // then encoded. Setting false on a set Id clears it to null. Any other call leaves the
            // value as it is.
            set { if (value == (_Id == null)) _Id = value ? Id : null; }
        }
        /// <summary>
        /// protobuf-net looks for the ShouldSerialize method name, so tag 1 is skipped while _Id is
        /// null.
        /// </summary>
        private bool ShouldSerializeId() { return IdSpecified; }
        private void ResetId() { IdSpecified = false; }

        /// <summary>
        /// Holds 0 on a new instance, which matches none of the named members (100 to 102), until
        /// type is assigned or decoded.
        /// </summary>
        private Attribute.AttributeType _type;

        [ProtoContract(Name = @"AttributeType")]
        public enum AttributeType
        {
            [ProtoEnum(Name = @"HeatAttribute", Value = 100)]
            HeatAttribute = 100,
            [ProtoEnum(Name = @"GENERIC", Value = 101)]
            GENERIC = 101,
            [ProtoEnum(Name = @"IDENTIFIER", Value = 102)]
            IDENTIFIER = 102,
        }

        [ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"type", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public Attribute.AttributeType type
        {
            get { return _type; }
            set { _type = value; }
        }


        private GenericAttributeMessage _GenericAttribute;
        [ProtoBuf.ProtoMember(101, IsRequired = false, Name = @"GenericAttribute", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(null)]
        public GenericAttributeMessage GenericAttribute
        {
            get { return _GenericAttribute; }
            set { _GenericAttribute = value; }
        }


        /// <summary>
        /// Created only when protobuf-net asks with createIfMissing true; it keeps tags this
        /// contract does not map.
        /// </summary>
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }


    [System.Serializable]
    [ProtoContract(Name = @"GenericAttributeMessage")]
    public class GenericAttributeMessage : IExtensible
    {

        private string _Key;
        [ProtoMember(1, IsRequired = true, Name = @"Key", DataFormat = ProtoBuf.DataFormat.Default)]
        public string Key
        {
            // Key and Value return the stored string as is, so unlike Id they give null when
            // nothing was assigned, even though both are marked required.
            get { return _Key; }
            set { _Key = value; }
        }
 
        private string _Value;
        [ProtoMember(2, IsRequired = true, Name = @"Value", DataFormat = ProtoBuf.DataFormat.Default)]
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
