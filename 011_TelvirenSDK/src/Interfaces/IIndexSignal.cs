using System.Collections.Generic;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// The index entries of one device.
    /// </summary>
    public interface IIndexSignal : IEnumerable<IIndexFileEntry>
    {
        /// <summary>
        /// Name of the device.
        /// </summary>
        string Name { get; }
    }

    /// <summary>
    /// The index entries of one device, with their own type.
    /// </summary>
    public interface IIndexSignal<T> : IIndexSignal
    {
        IEnumerable<T> TypedEntries { get; }
    }
}
