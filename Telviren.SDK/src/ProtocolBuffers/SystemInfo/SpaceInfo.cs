/*
 * Holds one disk's path and byte counts as a protocol-buffer message of four required fields,
 * which protobuf-net reads and writes through the attributes alone.
 */
using System;
using ProtoBuf;

namespace Telviren.SDK.ProtocolBuffers.SystemInfo
{
    /// <summary>
    /// Space on one disk, in bytes.
    /// </summary>
    [Serializable, ProtoContract(Name = "SpaceInfo")]
    public class SpaceInfo : IExtensible
    {
        private string _Path;
        private ulong _Capacity;
        private ulong _Free;
        private ulong _Available;
        private IExtension extensionObject;

        /// <summary>
        /// The path is required, so it is written in every message.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = "Path", DataFormat = DataFormat.Default)]
        public string Path
        {
            get { return _Path; }
            set { _Path = value; }
        }

        /// <summary>
        /// The three sizes are unsigned varints, so counts up to 2^64-1 bytes fit, and because they
        /// are required they are written even at 0.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = "Capacity", DataFormat = DataFormat.TwosComplement)]
        public ulong Capacity
        {
            get { return _Capacity; }
            set { _Capacity = value; }
        }

        [ProtoMember(3, IsRequired = true, Name = "Free", DataFormat = DataFormat.TwosComplement)]
        public ulong Free
        {
            get { return _Free; }
            set { _Free = value; }
        }

        /// <summary>
        /// Free space that the recording user may use.
        /// </summary>
        [ProtoMember(4, IsRequired = true, Name = "Available", DataFormat = DataFormat.TwosComplement)]
        public ulong Available
        {
            get { return _Available; }
            set { _Available = value; }
        }

        /// <summary>
        /// Fields read from the stream that this class does not declare are kept here and written
        /// back out.
        /// </summary>
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
