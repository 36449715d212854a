/*
 * Protobuf contract for one command: a required MyType from the nested Type enum, an optional
 * CommandId and a repeated list of Coordinates. CommandId follows the Specified pattern, where a
 * null backing field means the field is absent. ShouldSerializeCommandId and ResetCommandId expose
 * that state under the names serializers and designers look for.
 */
using System;
using System.Collections.Generic;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using ProtoBuf;

namespace Telviren.SDK.ProtocolBuffers.Commands
{
    [Serializable, ProtoContract(Name = "Command")]
    public class Command : ProtoBuf.IExtensible
    {
        [ProtoContract(Name = "Type")]
        public enum Type
        {
            [ProtoEnum(Name = "UNKNOWN_COMMANDTYPE", Value = 1)]
            UNKNOWN_COMMANDTYPE = 1,
            [ProtoEnum(Name = "PTZ", Value = 100)]
            PTZ = 100,
            [ProtoEnum(Name = "SERIAL", Value = 101)]
            SERIAL = 101
        } ;

        private IExtension extensionObject;

        private string _CommandId = null;

        [ProtoMember(1, IsRequired = false, Name = "CommandId", DataFormat = DataFormat.Default)]
        public string CommandId
        {
            // An absent id reads as "" rather than null, so use CommandIdSpecified to tell an
            // absent id from an explicitly empty one.
            get { return _CommandId == null ? "" : _CommandId; }
            set { _CommandId = value; }
        }

        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool CommandIdSpecified
        {
            get { return _CommandId != null; }
            // Acts only when the request differs from the current state. Setting true on a null
            // field stores "" through the getter, setting false clears it, and setting true again
            // keeps an existing id.
            set { if (value == (_CommandId == null)) _CommandId = value ? this.CommandId : null; }
        }

        private bool ShouldSerializeCommandId()
        {
            return CommandIdSpecified;
        }

        private void ResetCommandId()
        {
            CommandIdSpecified = false;
        }

        private Type _MyType;

        [ProtoMember(2, IsRequired = true, Name = "MyType", DataFormat = DataFormat.TwosComplement)]
        public Type MyType
        {
            get { return _MyType; }
            set { _MyType = value; }
        }

        private readonly List<Coordinate> _Coordinates = new List<Coordinate>();

        [ProtoMember(3, Name = "Coordinates", DataFormat = DataFormat.Default)]
        public List<Coordinate> Coordinates
        {
            get { return _Coordinates; }
        }

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
