/*
 * Fills each signal's property record in two passes over the signal's SignalProperties dictionary,
 * which is keyed by signal name. For protobuf-indexed collections, the first pass sets Hz and
 * picks a muxing type. The second pass then runs for every signal, adding its types and its
 * earliest and latest grabber stamps to the record the first pass created.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.ProtocolBuffers.Coordinates;

#endregion

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    public class SignalPropertyGenerator : IVisitorSignalProcessing
    {
        public void Process(ITelvirenRawSignal signal)
        {
            // An existing dictionary is kept and extended. It is only created when missing, so
            // both passes have somewhere to write.
            if (signal.SignalProperties == null) signal.SignalProperties = new Dictionary<string, ISignalProperties>();

            if (signal.SignalCollection is IIndexSignalCollection<ProtobufIndexEntry>) ProcessProtobuff(signal);

            ProcessIIndexSignalCollection(signal);
        }

        private void ProcessIIndexSignalCollection(ITelvirenRawSignal signal)
        {
            foreach (var sig in signal.SignalCollection)
            {
                if (!signal.SignalProperties.ContainsKey(sig.Name))
                {
                    signal.SignalProperties.Add(sig.Name, new SignalProperties());
                }

                foreach (var type in sig.SignalType)
                {
                    signal.SignalProperties[sig.Name].Type.Add(type);
                }

                try
                {
                    // Begin and End are the smallest and largest grabber stamps. For example,
                    // stamps 40, 10 and 25 give a Begin of 10 and an End of 40.
                    signal.SignalProperties[sig.Name].Begin = sig.Select(x => x.GrabberStamp).Min();
                    signal.SignalProperties[sig.Name].End = sig.Select(x => x.GrabberStamp).Max();
                }
                catch(Exception ex)
                {
                    // Any exception drops the whole record, including the Hz and muxing type set
                    // by the protobuf pass.
                    Console.WriteLine(ex);
                    signal.SignalProperties.Remove(sig.Name);
                }
            }
        }

        private void ProcessProtobuff(ITelvirenRawSignal signal)
        {
            IIndexSignalCollection<ProtobufIndexEntry> protobufCollection = signal.SignalCollection as IIndexSignalCollection<ProtobufIndexEntry>;
            // Cast throws on the first signal that is not a ProtobufIndexSignal.
            foreach (var sig in protobufCollection.Cast<ProtobufIndexSignal>())
            {
                if (!signal.SignalProperties.ContainsKey(sig.Name))
                {
                    signal.SignalProperties.Add(sig.Name, new SignalProperties());
                }

                signal.SignalProperties[sig.Name].Hz = sig.Hz;

                // The muxing type follows a fixed priority: a manual configuration entry wins,
                // then any trigger entry, then any NMEA entry, and otherwise the grabber stamp.
                if (signal.FrameBuilderConfiguration.ManualBuildingTypes.ContainsKey(sig.Name))
                {
                    var manual = signal.FrameBuilderConfiguration.ManualBuildingTypes[sig.Name];
                    signal.SignalProperties[sig.Name].MuxingType = manual.First;
                }
                else if (sig.TypedEntries.Any(x => IsTriggerEntry(x)))
                {
                    signal.SignalProperties[sig.Name].MuxingType = FrameType.TRIGGER;
                }
                else if (sig.TypedEntries.Any(x => IsNmeaEntry(x)))
                {
                    signal.SignalProperties[sig.Name].MuxingType = FrameType.NMEA;
                }
                else
                {
                    signal.SignalProperties[sig.Name].MuxingType = FrameType.GRABBERSTAMP;
                }
            }
        }

        /// <summary>
        /// An entry is a trigger when any of its time coordinates comes from the device in count
        /// format.
        /// </summary>
        internal static bool IsTriggerEntry(ProtobufIndexEntry entry)
        {
            return entry.Times.Any(x =>
                                   x.Value.Source == Time.TimeSource.Device &&
                                   x.Value.Format == Time.TimeFormat.Count);
        }

        /// <summary>
        /// An entry is NMEA when any of its geographic keys has SystemCoordinate set.
        /// </summary>
        internal static bool IsNmeaEntry(ProtobufIndexEntry entry)
        {
            return entry.Geographic.Any(x => x.Key.SystemCoordinate);
        }
    }
}
