/*
 * Aligns a slave Signal to a master by inserting masked placeholders into the slave wherever it
 * seems to have skipped master triggers. Values are compared relative to each list's first entry.
 * Because slave._entries is the same list as signal2, each insertion shifts the slave entries that
 * later values of x examine.
 */
using System;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.entities;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.SequenceRepairs
{
    public class MissingTriggers
    {
        public static void Repair(Signal master, Signal slave)
        {
            var signal1 = master._entries;
            var signal2 = slave._entries;

            if (signal1.Any() && signal2.Any())
            {
                var signal1count = signal1.Count;

                var s1offset = signal1[0].value;
                var s2offset = signal2[0].value;

                for (var x = 0; x != signal1count; x++)
                {
                    // Masked slave entries have nothing to match against.
                    if (x < signal2.Count && signal2[x].masked) continue;
                    var min = double.MaxValue;
                    var found = false;
                    var y = -1;

                    // Walks forward in the master from x until the offset-relative difference to
                    // slave[x] first grows; y then sits one past the closest master entry. Masked
                    // master entries advance y without changing min. Example: diffs 5, 2, 0, 3 for
                    // y = 0..3 stop the loop at y = 3, so the best match is x + 2 and two
                    // placeholders are inserted.
                    while (!found && x + y < signal1.Count - 1 && x < signal2.Count)
                    {
                        y++;
                        if(!signal1[x + y].masked && !signal2[x].masked)
                        {
                            var diff = System.Math.Abs((signal1[x + y].value - s1offset) - (signal2[x].value - s2offset));
                            found = diff > min;
                            min = diff;
                        }
                    }

                    //fill any missing
                    if (y > 1)
                    {
                        for (var k = 0; k != y - 1; k++) { 
                            slave._entries.Insert(x + k, new Entry(0, true)); 
                        }
                    }
                }
            }
        }

    }
}
