using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Telviren.SDK.ProtocolBuffers.Events
{
    /// <summary>
    /// An event of a message: its kind, its attributes and, for a generic event, its name and id.
    /// </summary>
    [Serializable, ProtoContract(Name = "Event")]
    public class Event : IExtensible
    {
        /// <summary>
        /// Numbering starts at 1, as in the other messages; GENERIC equals the field number of
        /// its payload.
        /// </summary>
        [ProtoContract(Name = "EventType")]
        public enum EventType
        {
            [ProtoEnum(Name = "UNKNOWN_EVENT", Value = 1)]
            UNKNOWN_EVENT = 1,
            [ProtoEnum(Name = "GENERIC", Value = 100)]
            GENERIC = 100
        }

        private EventType _Type;
        private readonly List<Attributes.Attribute> _Attributes = new List<Attributes.Attribute>();
        private GenericEventMessage _GenericEvent;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = true, Name = "Type", DataFormat = DataFormat.TwosComplement)]
        public EventType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        [ProtoMember(10, Name = "Attributes", DataFormat = DataFormat.Default)]
        public List<Attributes.Attribute> Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// Null, and not written, for events that are not generic.
        /// </summary>
        [ProtoMember(100, IsRequired = false, Name = "GenericEvent", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public GenericEventMessage GenericEvent
        {
            get { return _GenericEvent; }
            set { _GenericEvent = value; }
        }

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
