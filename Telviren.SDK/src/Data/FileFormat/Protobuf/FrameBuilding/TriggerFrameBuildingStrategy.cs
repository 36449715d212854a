/*
 * Builds frames from protobuf index entries by grouping on each entry's device count timestamp.
 * Entries that share a stamp form one frame, and entries with no such timestamp are left out.
 */
using Telviren.SDK.Interfaces;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using System.Collections.Generic;
using System.Linq;

namespace Telviren.SDK.Data.FileFormat.Protobuf.FrameBuilding
{
    internal class TriggerFrameBuildingStrategy : FrameBuildingStrategy
    {
        internal override List<List<ProtobufIndexEntry>> CreateFrames(IIndexSignalCollection<ProtobufIndexEntry> signals)
        {
            foreach (var signal in signals.TypedSignals.Cast<ProtobufIndexSignal>())
            {
                // The device count pair is tried first, and the grabber UTC epoch pair only when
                // that call returns false.
                if (!signal.IsCorrectSignal(new SDK.Data.Types.Pair<Time.TimeSource, Time.TimeFormat>(Time.TimeSource.Device, Time.TimeFormat.Count)))
                {
                    signal.IsCorrectSignal(new SDK.Data.Types.Pair<Time.TimeSource, Time.TimeFormat>(Time.TimeSource.Grabber, Time.TimeFormat.UtcEpoch));
                }
            }

            var timeGroupedData = GroupEntriesWithTrigger(signals.TypedEntries).ToList();

            // GroupBy keeps the order in which stamps first appear, so entries a, b and c with
            // stamps 5, 5 and 6 give the frames [a, b] and [c].
            return timeGroupedData.Where(x => x.Key != null).GroupBy(x => x.Key.Stamp).Select(x => x.Select(y => y.Value).ToList()).ToList();
        }



        private IEnumerable<KeyValuePair<Time, ProtobufIndexEntry>> GroupEntriesWithTrigger(IEnumerable<ProtobufIndexEntry> entries)
        {
            foreach (var e in entries)
            {
                // An entry with no device count time gets the default key, which CreateFrames then
                // filters out.
                var stamp = e.Times.Select(x => x.Value).FirstOrDefault(x => x.Source == Time.TimeSource.Device && x.Format == Time.TimeFormat.Count);
                yield return new KeyValuePair<Time, ProtobufIndexEntry>(stamp, e);
            }
        }

        internal static bool IsTriggerEntry(ProtobufIndexEntry entry)
        {
            // Uses the same test as the key lookup, so an entry that passes here lands in a frame.
            return entry.Times.Any(x => x.Value.Source == Time.TimeSource.Device && x.Value.Format == Time.TimeFormat.Count);
        }
    }
}
