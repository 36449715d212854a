/*
 * A protobuf-net message naming one grabber inside a catalog entry: a required name and type, both
 * strings, and a repeated list of stream indices. Unknown fields are kept in the extension object.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using ProtoBuf;
namespace Telviren.Recorder.ControlMessages
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"OutputCatalogEntryGrabber")]
    public class OutputCatalogEntryGrabber : global::ProtoBuf.IExtensible
    {
        public OutputCatalogEntryGrabber() { }

        private string _Name;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private string _Type;
        /// <summary>
        /// Type is a free string, not GrabberPropertyValueType or any other enum, so this class
        /// puts no limit on what it holds.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"Type", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        /// <summary>
        /// The indices are strings rather than integers. The list is filled by adding to it, and
        /// its order follows the order on the wire.
        /// </summary>
        private readonly global::System.Collections.Generic.List<string> _StreamIndices = new global::System.Collections.Generic.List<string>();
        [global::ProtoBuf.ProtoMember(3, Name = @"StreamIndices", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<string> StreamIndices
        {
            get { return _StreamIndices; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
