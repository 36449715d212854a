using System;
using ProtoBuf;

namespace Telviren.SDK.ProtocolBuffers.Events
{
    /// <summary>
    /// A generic event: a free-form type name and an optional id.
    /// </summary>
    [Serializable, ProtoContract(Name = "GenericEventMessage")]
    public class GenericEventMessage : IExtensible
    {
        private string _Type;
        private string _Id;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = true, Name = "Type", DataFormat = DataFormat.Default)]
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        /// <summary>
        /// Null, and not written, when the event has no id.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = "Id", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public string Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
