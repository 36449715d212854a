/*
 * Attaches index entries to a signal's samples by position. The entries whose masked flag is false
 * are taken in order, and the i-th one gets the i-th index entry as its Tag. Both overloads do
 * this, one for an IIndexSignal and one for a list.
 */
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Interfaces;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.entities
{
    public class AssignIndexEntryToSignal
    {
        public static void assign(IIndexSignal signal, Signal s)
        {
            var subseg = (from x in s._entries where !x.masked select x).ToList();

            // A count mismatch throws before any Tag is written, so the samples are never left
            // partly assigned.
            if (subseg.Count() != signal.Count())
            {
                throw new Exception("Corrupted singal sizes");
            }

            for(int i = 0; i != signal.Count(); i++)
            {
                subseg[i].Tag = signal.ElementAt(i);
            }
        }

        public static void assign(List<IIndexFileEntry> signal, Signal s)
        {
            var subseg = (from x in s._entries where !x.masked select x).ToList();

            if (subseg.Count() != signal.Count())
            {
                throw new Exception("Corrupted singal sizes");
            }

            for (int i = 0; i != signal.Count(); i++)
            {
                subseg[i].Tag = signal.ElementAt(i);
            }
        }
    }
}
