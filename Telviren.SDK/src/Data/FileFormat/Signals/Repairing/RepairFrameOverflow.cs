/*
 * For video and audio devices, finds neighbouring frames where one holds two entries of a device
 * and the other holds none, then moves one entry across so each holds one. Process stores the
 * signal in _signal, and SimpleFix, Fix and FixOverflow all read frames through it, so Fix only
 * works after Process has run with Repair enabled. Each repaired pair raises _overflows and the
 * device's Repaired count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Repairing
{
    public class RepairFrameOverflow : IVisitorSignalProcessing
    {
        private ITelvirenRawSignal _signal;
        /// <summary>
        /// Counts repaired pairs for this instance; it is never reset, so the number logged in
        /// Process includes any earlier runs.
        /// </summary>
        private int _overflows = 0;

        public void Process(ITelvirenRawSignal signal)
        {
            signal.WriteLog("[RepairFrameOverflow]");

            // With Repair off, no frame changes and _signal is not set.
            if (signal.FrameBuilderConfiguration.Repair)
            {
                _signal = signal;
                // Only devices whose signal type lists VIDEO or AUDIO are checked; entries of
                // other devices are never moved.
                var mediaDevices = signal.SignalProperties
                                         .Where(x => x.Value.Type.Contains(SignalType.VIDEO) || x.Value.Type.Contains(SignalType.AUDIO))
                                         .Select(x => x.Key)
                                         .ToList();

                SimpleFix(mediaDevices);

                signal.WriteLog("SimpleFix");

                signal.WriteLog("found: " + _overflows + " underflow/overflow");
            }
            else
            {
                signal.WriteLog("[Disabled]");
            }
        }

        private void SimpleFix(List<string> mediaDevices)
        {
            var frames = _signal.Frames;

            foreach (var device in mediaDevices)
            {
                // i stops before Count-2, so pairs start at index 0 up to Count-3 and the pair
                // (Count-2, Count-1) is not examined; with fewer than three frames nothing is
                // checked.
                for (int i = 0; i < frames.Count - 2; i++)
                {
                    var subsetFrames = frames.Skip(i).Take(2).ToList();
                    var counts = subsetFrames.Select(x => x.Entries.Count(y => y.Device == device)).ToList();

                    // A pair qualifies only as 2/0 or 0/2: counts [2,0] sum to 2 and differ, so
                    // one entry moves and both frames end with one; [1,1] or [2,1] are left alone.
                    if (counts.Count >= 2 && counts[0] + counts[1] == 2 && counts[0] != counts[1])
                    {
                        FixOverflow(i, i + 1, device);

                        _overflows++;
                    }
                }
            }
        }

        public void Fix(List<string> devices)
        {
            var frames = _signal.Frames;

            foreach (var device in devices)
            {
                // Slides a four-frame window; with fewer than four frames the loop does not run.
                for (int i = 0; i < frames.Count - 3; i++)
                {
                    var subsetFrames = frames.Skip(i).Take(4).ToList();
                    var counts = subsetFrames.Select(x => x.Entries.Count(y => y.Device == device));

                    if (HasOverflow(counts))
                    {
                        // Only the two middle frames of the window are rebalanced; the outer
                        // frames just have to show one entry each.
                        FixOverflow(i + 1, i + 2, device);

                        _overflows++;
                    }
                }
            }
        }

        private void FixOverflow(int lhs, int rhs, string device)
        {
            var left  = _signal.Frames[lhs];
            var right = _signal.Frames[rhs];

            var leftCount  = left.Entries.Count(x  => x.Device == device);
            var rightCount = left.Entries.Count(x => x.Device == device);

            // With two entries on the left, the one with the highest GrabberStamp moves right;
            // otherwise the right frame's lowest-stamped entry moves left, so the stamps stay in
            // order across the frame boundary.
            if (leftCount == 2)
            {
                var entry = left.Entries.Where(x => x.Device == device).OrderByDescending(y => y.GrabberStamp).First();

                _signal.Frames[lhs].Remove(entry);
                _signal.Frames[rhs].Add(entry);
                _signal.SignalProperties[device].Repaired++;
            }
            else
            {
                var entry = right.Entries.Where(x => x.Device == device).OrderBy(y => y.GrabberStamp).First();

                _signal.Frames[rhs].Remove(entry);
                _signal.Frames[lhs].Add(entry);
                _signal.SignalProperties[device].Repaired++;
            }
        }

        private bool HasOverflow(IEnumerable<int> counts)
        {
            // Each ElementAt call enumerates the counts query again, and a sequence shorter than
            // four throws; the catch turns that into false.
            try
            {
                // True for counts such as [1,2,0,1] or [1,0,2,1]: both ends hold one entry, and
                // the middle pair sums to 2 but is unequal.
                bool first = counts.ElementAt(0)  == 1 && counts.ElementAt(3) == 1;
                bool second = counts.ElementAt(1) + counts.ElementAt(2) == 2;
                bool third = counts.ElementAt(1) == counts.ElementAt(2);

                bool fourth = second && !third;

                return first && fourth;
            }
            catch (Exception)
            {
            }

            return false;
        }
    }
}
