/*
 * Protobuf contract that wraps one optional raw byte array as field 2, written in protobuf's
 * length-delimited bytes form.
 */
using System;
using ProtoBuf;

namespace Telviren.SDK.ProtocolBuffers.Commands
{
    [Serializable, ProtoContract(Name = "SerialCommand")]
    public class SerialCommand : ProtoBuf.IExtensible
    {
        private byte[] _Buffer;
        private IExtension extensionObject;

        [ProtoMember(2, IsRequired = false, Name = "Buffer", DataFormat = DataFormat.Default)]
        public byte[] Buffer
        {
            get { return _Buffer; }
            set { _Buffer = value; }
        }

        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool BufferSpecified
        {
            get { return _Buffer != null; }
            // Setting true while Buffer is null stores the getter's result, which is that same
            // null, so only assigning Buffer makes it present. Setting false drops the array
            // reference.
            set { if (value == (_Buffer == null)) _Buffer = value ? this.Buffer : null; }
        }

        private bool ShouldSerializeBuffer()
        {
            return BufferSpecified;
        }

        private void ResetBuffer()
        {
            BufferSpecified = false;
        }

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
