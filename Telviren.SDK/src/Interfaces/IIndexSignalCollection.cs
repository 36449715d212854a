using System.Collections.Generic;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// The index signals of a recording, one per device.
    /// </summary>
    public interface IIndexSignalCollection : IEnumerable<IIndexSignal>
    {
    }

    /// <summary>
    /// The index signals of a recording, with entries of their own type.
    /// </summary>
    public interface IIndexSignalCollection<T> : IIndexSignalCollection
    {
        IEnumerable<IIndexSignal<T>> TypedSignals { get; }

        /// <summary>
        /// The entries of all signals, signal after signal.
        /// </summary>
        IEnumerable<T> TypedEntries { get; }
    }
}
