namespace Telviren.SDK.ProtocolBuffers.Data {
    using ProtoBuf;

    /// <summary>
    /// One image of a frame that holds several. No field of it is read here; its fields are kept
    /// as extension data, so they survive a read and write.
    /// </summary>
    [global::System.Serializable()]
    [global::ProtoBuf.ProtoContract(Name="ImageArray")]
    public class ImageArray : global::ProtoBuf.IExtensible {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
