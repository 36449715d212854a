/*
 * Turns an index signal whose protobuf messages each carry a device trigger stamp and a device PTS
 * stamp into a Signal keyed by trigger stamp. Supports is the gate: Create and AttachEntry cast
 * every entry to ProtobufIndexEntry and take the first matching coordinate, so both assume
 * Supports returned true. Once the Signal is built, AttachEntry links each unmasked entry back to
 * its source index entry through Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.entities;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Coordinates;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.SequenceBuilders
{
    public class DevicePtsCountBuilder : ISequenceBuilder
    {
        public bool Supports(IIndexSignal signal)
        {
            if (null == signal)
            {
                return false;
            }

            // Counts qualifying protobuf entries. An entry of any other type is skipped rather
            // than counted, so the final comparison fails unless every entry is a protobuf entry.
            // An empty signal gives 0 == 0 and is accepted.
            var check = 0;

            foreach (var entry in signal)
            {
                if (entry is ProtobufIndexEntry)
                {
                    var protobufIndexEntry = (ProtobufIndexEntry) entry;
                    var message = protobufIndexEntry.Message;
                    if (message.Data.Count() != 1) { return false; }
                    var hastrigger = message.Data[0].Coordinates.OfType<ITriggerTimeCoordinate>().Any(x=> x.Source == TimeSource.Device);
                    var haspts = message.Data[0].Coordinates.OfType<IPtsTimeCoordinate>().Any(x => x.Source == TimeSource.Device);

                    if (hastrigger && haspts)
                    {
                        check++;
                    }else
                    {
                        return false;
                    }


                }
            }

            return check == signal.Count();
        }

        public Signal Create(IIndexSignal signal)
        {
            var map = new Dictionary<int, double>();

            foreach (var entry in signal)
            {
                // The trigger stamp is truncated to int and used as the map key, so Dictionary.Add
                // throws if two entries share a truncated trigger stamp.
                var key = (int)((ProtobufIndexEntry)entry).Message.Data[0].Coordinates.OfType<ITriggerTimeCoordinate>().First(x => x.Source == TimeSource.Device).Stamp;
                var value = ((ProtobufIndexEntry)entry).Message.Data[0].Coordinates.OfType<IPtsTimeCoordinate>().First(x => x.Source == TimeSource.Device).Stamp / 1000;
                map.Add(key, value);
            }

            var data = new Signal(map);
            AttachEntry(data, signal);

            return data;
        }

        private void AttachEntry(Signal seq, IIndexSignal signal)
        {

            // Only unmasked entries are indexed. If the Signal holds no unmasked entry for a
            // trigger key, dmap[key] throws KeyNotFoundException.
            Dictionary<int, Entry> dmap = seq._entries.Where(x => !x.masked).ToDictionary(x => x.key, x => x);
            foreach (var entry in signal)
            {

                var key = (int)((ProtobufIndexEntry)entry).Message.Data[0].Coordinates.OfType<ITriggerTimeCoordinate>().First(x => x.Source == TimeSource.Device).Stamp;
                dmap[key].Tag = entry;
            }
        }

    }
}
