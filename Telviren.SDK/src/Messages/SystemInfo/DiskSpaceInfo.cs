/*
 * A snapshot of one volume's space figures, copied from a protobuf SpaceInfo message into the
 * IDiskSpaceInfo form.
 */
using Telviren.SDK.Interfaces.Messages.SystemInfo;
using Telviren.SDK.Interfaces.Messages.Types;
using Telviren.SDK.Messages.Types;
using Telviren.SDK.ProtocolBuffers.Sensors;
using Telviren.SDK.ProtocolBuffers.SystemInfo;
using ProtoBuf;

namespace Telviren.SDK.Messages.SystemInfo
{
    public class DiskSpaceInfo : IDiskSpaceInfo
    {
        public ulong Available { get; private set; }
        public ulong Capacity { get; private set; }
        public ulong Free { get; private set; }
        public string Path { get; private set; }

        /// <summary>
        /// The values are read once here, so later changes to info do not show up in this object.
        /// </summary>
        public DiskSpaceInfo(SpaceInfo info)
        {
            this.Available = info.Available;
            this.Capacity = info.Capacity;
            this.Free = info.Free;
            this.Path = info.Path;
        }
    }
}
