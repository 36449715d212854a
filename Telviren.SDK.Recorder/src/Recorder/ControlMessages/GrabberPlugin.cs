/*
 * A protobuf-net message contract that describes a capture plugin: its names, whether it can
 * receive, its property definitions, and optional image, stream-index settings and type. Each
 * optional scalar is held in a nullable backing field. A Specified property reports whether that
 * field is set and can clear it. ShouldSerialize and Reset methods let the serializer skip unset
 * fields and clear them. Fields that the contract does not declare are kept in the extension
 * object.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Collections.Generic;
using ProtoBuf;
namespace Telviren.Recorder.ControlMessages
{
    /// <summary>
    /// Describes one capture plugin and the properties it supports.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"GrabberPlugin")]
    public class GrabberPlugin : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The serializer calls this parameterless constructor and then fills the members.
        /// </summary>
        public GrabberPlugin() { }

        private string _Name;
        /// <summary>
        /// The numbers 1 to 7 in these attributes identify the fields on the wire, so renaming a
        /// property keeps compatibility but renumbering breaks it.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private string _DisplayName;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"DisplayName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string DisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }
        private bool _CanReceive;
        /// <summary>
        /// IsRequired makes false go on the wire rather than being left out as a default.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"CanReceive", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool CanReceive
        {
            get { return _CanReceive; }
            set { _CanReceive = value; }
        }
        /// <summary>
        /// Never null. Deserialization adds to this list, so reuse of an instance accumulates
        /// entries.
        /// </summary>
        private readonly global::System.Collections.Generic.List<GrabberPropertyDefinition> _SupportedProperties = new global::System.Collections.Generic.List<GrabberPropertyDefinition>();
        /// <summary>
        /// A repeated field with no entries writes nothing, so a receiver cannot tell an empty list
        /// from an absent one.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"SupportedProperties", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<GrabberPropertyDefinition> SupportedProperties
        {
            get { return _SupportedProperties; }
        }

        /// <summary>
        /// Raw bytes. A null image means it is not sent. An empty array is still sent, because
        /// ImageSpecified only tests for null.
        /// </summary>
        private byte[] _Image;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"Image", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public byte[] Image
        {
            get { return _Image; }
            set { _Image = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool ImageSpecified
        {
            get { return _Image != null; }
            // Setting false clears the image. Setting true on a null image assigns this.Image,
            // which is null, so the image stays unset.
            set { if (value == (_Image == null)) _Image = value ? this.Image : null; }
        }
        /// <summary>
        /// The serializer calls ShouldSerializeImage, which writes field 5 only for a non-null
        /// image; ResetImage clears it.
        /// </summary>
        private bool ShouldSerializeImage() { return ImageSpecified; }
        private void ResetImage() { ImageSpecified = false; }

        private GrabberStreamIndexConfigurationMessage _GrabberStreamIndexConfiguration;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"GrabberStreamIndexConfiguration", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public GrabberStreamIndexConfigurationMessage GrabberStreamIndexConfiguration
        {
            // Null means the field is omitted.
            get { return _GrabberStreamIndexConfiguration; }
            set { _GrabberStreamIndexConfiguration = value; }
        }

        private GrabberPlugin.GrabberType? _Type;
        /// <summary>
        /// TwosComplement writes the enum as a varint of its numeric value.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"Type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public GrabberPlugin.GrabberType Type
        {
            // When absent, this reads as CAMERA, which is also the zero member. Only TypeSpecified
            // shows whether the sender set it.
            get { return _Type ?? GrabberPlugin.GrabberType.CAMERA; }
            set { _Type = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool TypeSpecified
        {
            get { return _Type != null; }
            // Setting true when _Type is null compares true with true and stores this.Type, which
            // is CAMERA, so the type becomes explicitly CAMERA.
            set { if (value == (_Type == null)) _Type = value ? this.Type : null; }
        }
        /// <summary>
        /// An unset Type stays off the wire, and the receiver then reads CAMERA from the getter's
        /// fallback.
        /// </summary>
        private bool ShouldSerializeType() { return TypeSpecified; }
        private void ResetType() { TypeSpecified = false; }
        /// <summary>
        /// Fields read from the wire that this contract does not declare are kept here and written
        /// back when the message is serialized again.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        [global::ProtoBuf.ProtoContract(Name = @"GrabberType")]
        public enum GrabberType
        {

            /// <summary>
            /// Because CAMERA is 0, an absent Type and an explicit 0 both read as CAMERA.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name = @"CAMERA", Value = 0)]
            CAMERA = 0,
            [global::ProtoBuf.ProtoEnum(Name = @"NMEA", Value = 1)]
            NMEA = 1,
            [global::ProtoBuf.ProtoEnum(Name = @"TRIGGER", Value = 2)]
            TRIGGER = 2,
            [global::ProtoBuf.ProtoEnum(Name = @"PTZ", Value = 3)]
            PTZ = 3,
            [global::ProtoBuf.ProtoEnum(Name = @"EVENTS", Value = 4)]
            EVENTS = 4,
            [global::ProtoBuf.ProtoEnum(Name = @"AUDIO", Value = 5)]
            AUDIO = 5,
            [global::ProtoBuf.ProtoEnum(Name = @"SENSOR", Value = 6)]
            SENSOR = 6
        }
    }
}
