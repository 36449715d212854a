using Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.entities;
using System;
using System.Linq;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.SequenceRepairs
{
    public static class TrimSparseSequence
    {
        /// <summary>
        /// Removes entries isolated from their unmasked neighbours by gaps wider than trim_length
        /// on both sides; a missing neighbour counts as a wide gap.
        /// </summary>
        public static void trim(string name, Signal s, int trim_length)
        {
            for (var x = 0; x < s._entries.Count; x++)
            {
                //find nearest previous not missing entry
                var prev_index = x - 1;

                // Masked entries are skipped when looking for the nearest real neighbour.
                while(prev_index >= 0 && s._entries[prev_index].masked)
                {
                    prev_index = prev_index - 1; //jump to previous if missing
                }

                //find nearest after not missing entry
                var after_index = x + 1;
                while (after_index < s._entries.Count && s._entries[after_index].masked)
                {
                    after_index = after_index + 1; //jump to next if missing
                }

                // Example: trim_length 2, neighbours at x-3 and x+1 gives a big left gap but a
                // small right gap, so entry x stays.
                var left_gap_big = prev_index < 0 || ((x - prev_index) > trim_length);
                var right_gap_big = after_index >= s._entries.Count || ((after_index - x) > trim_length);

                if (left_gap_big)
                {
                    if (right_gap_big)
                    {
                        //erase unwanted entries
                        if (after_index < s._entries.Count)
                        {
                            // RemoveRange takes a start and a count, so the count here is the
                            // number of masked entries between x and after_index.
                            s._entries.RemoveRange(x + 1, after_index - x - 1);
                        }
                        s._entries.RemoveAt(x);
                        if (prev_index > 0)
                        {
                            s._entries.RemoveRange(prev_index + 1, x - prev_index - 1);
                        }
                    }
                }
            }
        }
    }
}
