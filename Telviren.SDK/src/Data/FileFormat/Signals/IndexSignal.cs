/*
 * Wraps a named list of index entries as an enumerable signal. The base class enumerates through
 * the abstract Entries, which the generic class serves from its typed list.
 */
using System;
using System.Linq;

using System.Collections.Generic;

using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals
{
    internal abstract class IndexSignal : IIndexSignal
    {
        public string Name { get; protected set; }

        public List<SignalType> SignalType
        {
            get;
            set;
        }

        public abstract IEnumerable<IIndexFileEntry> Entries { get; }

        public IEnumerator<IIndexFileEntry> GetEnumerator()
        {
            return Entries.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Entries.GetEnumerator();
        }
    }

    internal class IndexSignal<T> : IndexSignal
                                  , IIndexSignal<T> where T : IIndexFileEntry
    {
        private List<T> _entries;

        public IndexSignal(string name, IEnumerable<T> entries)
        {
            // ToList copies the entries, so later changes to the source sequence do not reach this
            // signal.
            _entries = entries.ToList();

            if(_entries is IComparable<T>)
            {
                _entries.Sort();
            }

            Name = name;

            // Starts as an empty list rather than null.
            SignalType = new List<SignalType>();
        }

        public override IEnumerable<IIndexFileEntry> Entries { get { return _entries.Cast<IIndexFileEntry>(); } }

        /// <summary>
        /// The setter also copies the given sequence into a new list.
        /// </summary>
        public IEnumerable<T> TypedEntries { get { return _entries; } protected set { _entries = value.ToList(); } }
    }
}
