/*
 * System status snapshot: nullable CPU usage and per-path disk space entries.
 */
using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;

namespace Telviren.SDK.Interfaces.Messages.SystemInfo
{
    public interface ISystemInfo
    {
        float? CpuUsage { get; }
        IList<IDiskSpaceInfo> DiskSpaceInfoCollection { get; }
    }
}
