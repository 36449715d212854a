/*
 * A protobuf-net message that is just a repeated list of OutputCatalogEntry records, plus the
 * extension object that keeps unknown fields.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using ProtoBuf;
namespace Telviren.Recorder.ControlMessages
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"OutputCatalog")]
    public class OutputCatalog : global::ProtoBuf.IExtensible
    {
        public OutputCatalog() { }
        
        /// <summary>
        /// The list is read-only as a reference, so callers and deserialization add entries to this
        /// instance. An empty list writes no field 1 at all.
        /// </summary>
        private readonly global::System.Collections.Generic.List<OutputCatalogEntry> _Entries = new global::System.Collections.Generic.List<OutputCatalogEntry>();
        [global::ProtoBuf.ProtoMember(1, Name = @"Entries", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<OutputCatalogEntry> Entries
        {
            get { return _Entries; }
        }

        private global::ProtoBuf.IExtension extensionObject;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
