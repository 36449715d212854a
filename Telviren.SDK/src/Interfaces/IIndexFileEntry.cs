using System;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// One entry of a stream's index: where a message of a device lies in its data file.
    /// </summary>
    public interface IIndexFileEntry
    {
        string Device { get; }

        DateTime GrabberStamp { get; }

        /// <summary>
        /// Position of the message in the device's data file.
        /// </summary>
        long Offset { get; }
    }
}
