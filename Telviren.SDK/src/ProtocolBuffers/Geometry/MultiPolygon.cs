using System;
using ProtoBuf;

namespace Telviren.SDK.ProtocolBuffers.Geometry
{
    /// <summary>
    /// The areas of a heat attribute. No field of it is read here; its fields are kept as
    /// extension data, so they survive a read and write.
    /// </summary>
    [Serializable, ProtoContract(Name = "MultiPolygon")]
    public class MultiPolygon : IExtensible
    {
        private IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
