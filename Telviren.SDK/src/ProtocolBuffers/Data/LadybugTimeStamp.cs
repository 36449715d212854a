/*
 * Carries a camera time stamp as a protocol-buffer message of five unsigned integers, which
 * protobuf-net reads and writes through the attributes alone; the class has no logic of its own.
 */
namespace Telviren.SDK.ProtocolBuffers.Data
{
    /// <summary>
    /// Time stamp of a Ladybug image: the camera's clock in seconds and microseconds, and its
    /// bus cycle time.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"LadybugTimeStamp")]
    public class LadybugTimeStamp : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Each of the five fields is required, so protobuf-net writes it even when it is 0, and a
        /// zero cannot be told from a value that was never set; TwosComplement makes each one a
        /// varint, one byte for values under 128.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"ulSeconds", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint ulSeconds { get; set; }

        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"ulMicroSeconds", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint ulMicroSeconds { get; set; }

        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"ulCycleSeconds", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint ulCycleSeconds { get; set; }

        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"ulCycleCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint ulCycleCount { get; set; }

        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"ulCycleOffset", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint ulCycleOffset { get; set; }

        /// <summary>
        /// Keeps the fields this class does not declare, so they survive a read and write.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
