/*
 * Reports machine status as a protocol-buffer message: an optional CPU load, kept nullable so an
 * unset reading stays distinct from zero, and a list of per-disk SpaceInfo messages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

namespace Telviren.SDK.ProtocolBuffers.SystemInfo
{
    /// <summary>
    /// Status of the recording machine: CPU load and the space on its disks.
    /// </summary>
    [Serializable, ProtoContract(Name = "BaseSystemInfo")]
    public class BaseSystemInfo : IExtensible
    {
        private float? _CpuUsage;
        private readonly List<SpaceInfo> _DiskSpaceInfo = new List<SpaceInfo>();
        private IExtension extensionObject;

        /// <summary>
        /// FixedSize writes the float as four raw bytes.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = "CpuUsage", DataFormat = DataFormat.FixedSize)]
        public float CpuUsage
        {
            // Unset reads as 0; CpuUsageSpecified tells it apart from a measured zero.
            get { return _CpuUsage ?? default(float); }
            set { _CpuUsage = value; }
        }

        [Browsable(false)]
        [global::System.Xml.Serialization.XmlIgnore]
        public bool CpuUsageSpecified
        {
            get { return _CpuUsage != null; }
            // Setting true on an unset value stores 0f, and setting false clears it; setting the
            // state it already has changes nothing.
            set { if (value == (_CpuUsage == null)) _CpuUsage = value ? CpuUsage : null; }
        }

        /// <summary>
        /// protobuf-net writes field 1 only when a value has been set.
        /// </summary>
        private bool ShouldSerializeCpuUsage()
        {
            return CpuUsageSpecified;
        }

        private void ResetCpuUsage()
        {
            CpuUsageSpecified = false;
        }

        /// <summary>
        /// The list is readonly and has no setter, so readers fill it in place; each SpaceInfo in
        /// it is one nested message.
        /// </summary>
        [ProtoMember(2, Name = "DiskSpaceInfo", DataFormat = DataFormat.Default)]
        public List<SpaceInfo> DiskSpaceInfo
        {
            get { return _DiskSpaceInfo; }
        }

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
