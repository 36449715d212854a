using ProtoBuf;

namespace Telviren.SDK.ProtocolBuffers
{
    /// <summary>
    /// One entry of a camera call's bounding rectangle. No field of it is read here; its fields
    /// are kept as extension data, so they survive a read and write.
    /// </summary>
    [System.Serializable]
    [ProtoContract(Name = @"MeasuredProjectionPair")]
    public class MeasuredProjectionPair : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
