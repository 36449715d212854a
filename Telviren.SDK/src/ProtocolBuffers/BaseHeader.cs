/*
 * Protobuf contract for a header message that holds a single required string Id as field 1. It
 * also has an extension slot that keeps fields this type does not declare.
 */
using System;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using Telviren.SDK.ProtocolBuffers.Data;
using Telviren.SDK.ProtocolBuffers.Commands;
using Telviren.SDK.ProtocolBuffers.SystemInfo;
using Telviren.SDK.ProtocolBuffers.Events;
using Telviren.SDK.ProtocolBuffers.Sensors;
using ProtoBuf;

namespace Telviren.SDK.ProtocolBuffers
{
    [Serializable, ProtoContract(Name = "BaseHeader")]
    public class BaseHeader : IExtensible
    {
        private string _Id;
        private IExtension extensionObject;

        /// <summary>
        /// IsRequired marks field 1 as always written, rather than skipped when it holds a default.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = "Id", DataFormat = DataFormat.Default)]
        public string Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        /// <summary>
        /// Extensible.GetExtensionObject creates the store in extensionObject only when
        /// createIfMissing is true, so a message with no unknown fields keeps it null.
        /// </summary>
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
