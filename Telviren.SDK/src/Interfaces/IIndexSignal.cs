using System.Collections.Generic;
using Telviren.SDK.Interfaces.Signals;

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

        /// <summary>
        /// What the device records, as the signal resolving found it.
        /// </summary>
        List<SignalType> SignalType { get; set; }
    }

    /// <summary>
    /// The index entries of one device, with their own type.
    /// </summary>
    public interface IIndexSignal<T> : IIndexSignal
    {
        IEnumerable<T> TypedEntries { get; }
    }
}
