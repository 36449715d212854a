/*
 * Protobuf contract for one coordinate: a required MyType from the nested Type enum, an optional
 * SystemCoordinate flag and a repeated list of Attributes. Field numbers do not follow declaration
 * order: Attributes is 11 and SystemCoordinate is 10. Protobuf-net matches members by these tags,
 * so reordering code is harmless, but changing a number breaks compatibility with data already
 * encoded.
 */
using System;
using System.Collections.Generic;
using Telviren.SDK.ProtocolBuffers.Attributes;
using ProtoBuf;

namespace Telviren.SDK.ProtocolBuffers.Coordinates
{
    [Serializable, ProtoContract(Name = "Coordinate")]
    public class Coordinate : ProtoBuf.IExtensible
    {
        /// <summary>
        /// Only the numbers 1, 100 and 101 appear on the wire, and the names serve code only.
        /// </summary>
        [ProtoContract(Name = "Type")]
        public enum Type
        {
            [ProtoEnum(Name = "UNKNOWN_COORDINATETYPE", Value = 1)]
            UNKNOWN_COORDINATETYPE = 1,
            [ProtoEnum(Name = "Geographic", Value = 100)]
            Geographic = 100,
            [ProtoEnum(Name = "Time", Value = 101)]
            Time = 101
        } ;

        private IExtension extensionObject;

        private Type _MyType;

        [ProtoMember(1, IsRequired = true, Name = "MyType", DataFormat = DataFormat.TwosComplement)]
        public Type MyType
        {
            get { return _MyType; }
            set { _MyType = value; }
        }

        /// <summary>
        /// Readonly and getter-only, so decoded attributes are appended here and callers must Add
        /// rather than assign a new list.
        /// </summary>
        private readonly List<Attributes.Attribute> _Attributes = new List<Attributes.Attribute>();

        [ProtoMember(11, Name = "Attributes", DataFormat = DataFormat.Default)]
        public List<Attributes.Attribute> Attributes
        {
            get { return _Attributes; }
        }

        private bool? _SystemCoordinate;

        [ProtoMember(10, IsRequired = false, Name = "SystemCoordinate", DataFormat = DataFormat.Default)]
        public bool SystemCoordinate
        {
            get { return _SystemCoordinate ?? default(bool); }
            set { _SystemCoordinate = value; }
        }

        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool SystemCoordinateSpecified
        {
            get { return _SystemCoordinate != null; }
            // True on an absent flag records false as a present value, and false on a present flag
            // clears it. Redundant calls change nothing.
            set { if (value == (_SystemCoordinate == null)) _SystemCoordinate = value ? this.SystemCoordinate : null; }
        }

        private bool ShouldSerializeSystemCoordinate()
        {
            return SystemCoordinateSpecified;
        }

        private void ResetSystemCoordinate()
        {
            SystemCoordinateSpecified = false;
        }

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
