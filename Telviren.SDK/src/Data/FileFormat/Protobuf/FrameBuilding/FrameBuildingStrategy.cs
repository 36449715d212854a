/*
 * Chooses how protobuf index entries are grouped into frames. If any entry in any signal is a
 * trigger entry, the trigger strategy handles the whole collection; otherwise the generic one
 * does.
 */
using System.Collections.Generic;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using System.Linq;

namespace Telviren.SDK.Data.FileFormat.Protobuf.FrameBuilding
{
    internal abstract class FrameBuildingStrategy
    {
        internal abstract List<List<ProtobufIndexEntry>> CreateFrames(
            IIndexSignalCollection<ProtobufIndexEntry> signals);
    }

    internal static class FrameBuildingStrategyFactory
    {
        internal static FrameBuildingStrategy FindStrategy(IIndexSignalCollection<ProtobufIndexEntry> signals)
        {
            if (signals.TypedSignals.SelectMany(x => x.TypedEntries).Any(x => TriggerFrameBuildingStrategy.IsTriggerEntry(x)))
            {
                return new TriggerFrameBuildingStrategy();
            }
            return new GenericFrameBuildingStrategy();
        }
    }
}
