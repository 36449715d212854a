/*
 * Deletes entries at the given positions of a Signal and decrements the key of every entry that
 * followed each removed one. Positions run highest first, so a removal never shifts a position
 * still waiting to be removed. Positions at or past the count are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.entities;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.SequenceRepairs
{
    public static class RemoveEntries
    {
        public static void Remove(string name, Signal s, HashSet<int> entries)
        {

            foreach (var x in entries.OrderByDescending(x => x))
            {
                if (x < s._entries.Count)
                {
                    s._entries.RemoveAt(x);

                    if (x < s._entries.Count)
                    {
                        for (var i = x; i != s._entries.Count; i++) { s._entries[i].key--; }
                    }


                }
            }
        }
    }
}
