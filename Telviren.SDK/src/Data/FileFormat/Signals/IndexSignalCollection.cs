/*
 * Holds a list of index signals and exposes it both as non-generic IIndexSignal items and as
 * signals of a concrete entry type. The non-generic base only enumerates whatever Signals returns.
 * The generic class supplies Signals as a cast view over its list, looks up one signal by name and
 * flattens the entries of all signals in list order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat.Signals
{
    internal abstract class IndexSignalCollection : IIndexSignalCollection
    {
        public abstract IEnumerable<IIndexSignal> Signals { get; }

        public IEnumerator<IIndexSignal> GetEnumerator()
        {
            return Signals.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Signals.GetEnumerator();
        }
    }

    internal class IndexSignalCollection<T> : IndexSignalCollection,
        IIndexSignalCollection<T> where T : IIndexFileEntry
    {
        private List<IIndexSignal<T>> _signals;

        /// <summary>
        /// Returns the first signal whose non-null name equals the device, ignoring case; First
        /// throws InvalidOperationException when none matches.
        /// </summary>
        public IIndexSignal<T> this[string device]
        {
            get
            {
                return
                    _signals.First(
                        x =>
                            x.Name != null &&
                            x.Name.Equals(device,
                                StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// ToList copies the given sequence, so later changes to it do not reach the collection.
        /// </summary>
        public IndexSignalCollection(IEnumerable<IIndexSignal<T>> signals)
        {
            _signals = signals.ToList();
        }

        public IndexSignalCollection(IIndexSignal<T> signal)
        {
            _signals = new List<IIndexSignal<T>>() {signal};
        }

        public IndexSignalCollection()
        {
            _signals = new List<IIndexSignal<T>>();
        }

        public void Add(IIndexSignal<T> signal)
        {
            _signals.Add(signal);
        }

        public IEnumerable<IIndexSignal<T>> TypedSignals
        {
            get { return _signals; }
        }

        public override IEnumerable<IIndexSignal> Signals
        {
            get { return _signals.Cast<IIndexSignal>(); }
        }


        /// <summary>
        /// Entries of the first signal come first, then those of the next; the sequence is built
        /// lazily on each enumeration.
        /// </summary>
        public IEnumerable<T> TypedEntries
        {
            get { return TypedSignals.SelectMany(x => x.TypedEntries); }
        }
    }
}
