using System.IO;

namespace Telviren.SDK.Interfaces.Messages.SystemInfo
{
    /// <summary>
    /// Wrap up basic high level disk information
    /// </summary>
    public interface IDiskSpaceInfo
    {
        /// <summary>
        /// Bytes available to the current user.
        /// </summary>
        ulong Available { get; }
        /// <summary>
        /// Total size in bytes.
        /// </summary>
        ulong Capacity { get; }
        /// <summary>
        /// Free bytes in all.
        /// </summary>
        ulong Free { get; }
        /// <summary>
        /// Path of the disk that is reported.
        /// </summary>
        string Path { get; }
    }
}
