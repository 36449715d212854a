/*
 * A protobuf-net message holding one required string key and one required string value, used in
 * the Options list of an OutputCatalogEntry.
 */
using System;
using System.Xml.Serialization;
using ProtoBuf;
namespace Telviren.Recorder.ControlMessages
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"OutputCatalogEntryOption")]
    public class OutputCatalogEntryOption : global::ProtoBuf.IExtensible
    {
        public OutputCatalogEntryOption() { }

        private string _Key;
        /// <summary>
        /// Both Key and Value are required, so protobuf-net writes them even at their default
        /// values.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"Key", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }
        private string _Value;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"Value", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
