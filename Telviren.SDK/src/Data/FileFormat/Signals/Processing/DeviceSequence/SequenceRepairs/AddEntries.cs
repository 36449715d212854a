/*
 * Inserts masked placeholder entries at the given positions of a Signal and bumps the key of each
 * entry from the insertion point onward. Positions are applied in ascending order, so each one
 * refers to the list as already grown by earlier insertions. A position at or beyond the current
 * count is skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.entities;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.SequenceRepairs
{
    public static class AddEntries
    {
        public static void Add(string name, Signal s, HashSet<int> entries)
        {
            foreach (var x in entries.OrderBy(x => x))
            {
                if (x < s._entries.Count)
                {
                    s._entries.Insert(x, new Entry(0, true));

                    if (x < s._entries.Count)
                    {
                        for (var i = x; i != s._entries.Count; i++) { s._entries[i].key++; }
                    }
                }
            }
        }
    }
}
