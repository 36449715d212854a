/*
 * When any NMEA-muxed device exists, sets the signal's frame identifier and comparable frame
 * provider, then splits the frames into runs over which Comparer never decreases. Only the longest
 * run is kept, and the frames of every other run are removed from signal.Frames.
 */
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Protobuf.FrameBuilding;
using Telviren.SDK.Data.FileFormat.Signals.Multiplexing;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Repairing
{
    public class RepairNmeaTimeSequence : IVisitorSignalProcessing
    {
        public void Process(ITelvirenRawSignal signal)
        {
            var nmeaSignals = signal.SignalProperties.Where(x => x.Value.MuxingType == FrameType.NMEA);

            if (nmeaSignals.Any())
            {
                // Both are set before FixTimeSequence reads each frame's Comparer.
                signal.ComparableFrameIdentifier = new SystemNmeaView();
                signal.ComparableFrameProvider   = new ComparableProtobufFrameProvider<ProtobufIndexEntry, IIndexSignal<ProtobufIndexEntry>>();

                FixTimeSequence(signal);
            }
        }

        private void FixTimeSequence(ITelvirenRawSignal signal)
        {
            var frames = new List<List<Pair<int, double>>>();
            var list = new List<Pair<int, double>>();

            // Only index i is recorded, so the last frame never joins a run and is never removed;
            // a drop from frame i to i+1 closes the current run after i.
            for (int i = 0; i < signal.Frames.Count - 1; i++)
            {
                var lhs = signal.Frames[i];
                var rhs = signal.Frames[i + 1];
                list.Add(new Pair<int, double>(i, (double) lhs.Comparer));

                if (rhs.Comparer.CompareTo(lhs.Comparer) < 0)
                {
                    frames.Add(list);
                    list = new List<Pair<int, double>>();
                }
            }

            // With no frames or one frame, this single run is the only run and nothing is removed.
            frames.Add(list);
            if (frames.Count > 1)
            {
                var indices = new List<int>();
                // The sort is stable, so of equally long runs the earliest stays first and is
                // kept. Example: comparers 1,2,3,1,2 give runs [0,1,2] and [3], so index 3 is
                // collected.
                frames = frames.OrderByDescending(x => x.Count).ToList();
                for (int i = 1; i != frames.Count; i++)
                {
                    foreach (var pair in frames[i])
                    {
                        indices.Add(pair.First);
                    }
                }

                // Continuing the example, frames 0,1,2 and 4 remain.
                signal.Frames = signal.Frames.Where((x, index) => !indices.Contains(index)).ToList();
            }
        }
    }
}
