/*
 * Gathers the devices muxed as NMEA, counts for each frame how many of its entries belong to them,
 * and lists the frames whose count differs from the number of NMEA devices. Fix then groups those
 * listed frames into runs of consecutive frame indices. _nmeaDevices is shared state, filled in
 * Process and read by Count, MuxCountPerFrame and Fix, so Process must run before those.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Repairing
{
    public class RepairNmeaMuxingShift : IVisitorSignalProcessing
    {
        private List<string> _nmeaDevices;

        public void Process(ITelvirenRawSignal signal)
        {
            // Must be filled before Count or MuxCountPerFrame run, since both read it.
            _nmeaDevices = signal.SignalProperties.Where(x => x.Value.MuxingType == FrameType.NMEA).Select(x => x.Key)
                                                  .ToList();
            var counts = MuxCountPerFrame(signal.Frames);

            // The required per-frame count is the number of NMEA devices, meaning one entry for
            // each.
            Fix(signal, FindBrokenFrames(counts, _nmeaDevices.Count));
        }

        public void Fix(ITelvirenRawSignal signal, List<Pair<int, int>> brokenFrameIndices)
        {
            if (brokenFrameIndices.Any())
            {
                var pairsOfFrames     = FindConsecutiveFrames(brokenFrameIndices, _nmeaDevices.Count);
                var anyConsecutiveTwo = pairsOfFrames.Any();
            }
        }

        public List<int> MuxCountPerFrame(List<ICompareableFrame> frames)
        {
            return frames.Select(x => Count(x)).ToList();
        }

        public int Count(ICompareableFrame frame)
        {
            return frame.Entries.Count(x => _nmeaDevices.Contains(x.Device));
        }

        public List<List<Pair<int,int>>> FindConsecutiveFrames(List<Pair<int, int>> frames, int required)
        {
            var result = new List<List<Pair<int,int>>>(); 
            var list   = new List<Pair<int, int>>();

            // The last element is never visited. Example with broken indices 2,3,7,8,12: [2,3]
            // builds up, 7 closes it, [7,8] builds up, 12 is skipped, and the result is
            // [[2,3],[7,8]].
            for (int i = 0; i != frames.Count - 1; i++)
            {
                if (frames[i].Second != required)
                {
                    if (list.Any())
                    {
                        // An index right after the run's last index extends the run; a gap closes
                        // the run, which is kept only if it holds two or more frames, and starts a
                        // new one.
                        if (list.Last().First + 1 == frames[i].First)
                        {
                            list.Add(frames[i]);
                        }
                        else
                        {
                            if (list.Count > 1)
                            {
                                result.Add(list);
                            }

                            list = new List<Pair<int, int>>();
                            list.Add(frames[i]);
                        }                                
                    }
                    else
                    {
                        list.Add(frames[i]);
                    }
                }
            }

            if (list.Count > 1)
            {
                result.Add(list);
            }

            return result;
        }

        public List<Pair<int,int>> FindBrokenFrames(List<int> frames, int required)
        {
            var brokenFrames = new List<Pair<int, int>>();
            for (int i = 0; i != frames.Count; i++)
            {
                // Example: counts [2,1,2,0] with required 2 give pairs (1,1) and (3,0), holding
                // frame index and actual count.
                if (frames[i] != required)
                {
                    brokenFrames.Add(new Pair<int, int>(i, frames[i]));
                }
            }
            return brokenFrames;
        }
    }
}
