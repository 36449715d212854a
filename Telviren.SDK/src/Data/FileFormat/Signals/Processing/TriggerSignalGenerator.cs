/*
 * Builds a signal's frames from its trigger streams, those whose MuxingType is TRIGGER. It
 * switches the signal to protobuf comparable frames identified by a TriggerView, finds the lowest
 * first and highest last identifier across those streams, and adds one frame for each integer
 * value in that range. It then marks the trigger streams to be muxed and runs the Multiplexer to
 * sort the frames. A signal with no trigger stream is left unchanged.
 */
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    /// <summary>
    /// Generates the frames of a signal from its trigger signals.
    /// This is a sub class of an IVisitor mechanism for signals.
    /// </summary>
    public class TriggerSignalGenerator : IVisitorSignalProcessing
    {
        /// <summary>
        /// Processing of a signal 
        /// </summary>
        /// <param name="signal"></param>
        public void Process(Interfaces.Signals.ITelvirenRawSignal signal)
        {
            var triggerSignals = signal.SignalProperties.Where(x => x.Value.MuxingType == FrameType.TRIGGER).Select(y => y.Key);
            if (triggerSignals.Any())
            {
                signal.WriteLog("[TriggerSignalGenerator]");
                signal.WriteLog("found: " + triggerSignals.Count() + " triggered signals.");

                // The provider must be set before GenerateSignal, which creates every frame
                // through it.
                signal.ComparableFrameProvider = new Data.FileFormat.Protobuf.FrameBuilding.ComparableProtobufFrameProvider<Protobuf.ProtobufIndexEntry, IIndexSignal<Protobuf.ProtobufIndexEntry>>();
                Multiplexing.TriggerView view = new Multiplexing.TriggerView();
                signal.ComparableFrameIdentifier = view;

                var triggerEntries = signal.SignalCollection.Where(x => triggerSignals.Contains(x.Name));
                // First and Last skip entries that have no identifier, but they throw if a trigger
                // stream has none at all.
                IComparable min = triggerEntries.Select(x => x.First( y => view.Identifier(y) != null)).Select(x => view.Identifier(x)).Min();
                IComparable max = triggerEntries.Select(x => x.Last(y => view.Identifier(y) != null)).Select(x => view.Identifier(x)).Max();
            
                // The casts need the identifiers to be boxed UInt64 values. For example, min 5 and
                // max 8 give frames 5, 6, 7 and 8.
                GenerateSignal(signal, (UInt64)min, (UInt64)max);

                foreach (var indexSignal in signal.SignalCollection)
                {
                    // Only trigger streams that also appear in SignalCollection are marked.
                    if (triggerSignals.Contains(indexSignal.Name))
                    {
                        signal.SignalProperties[indexSignal.Name].ToBeMuxed = true;
                    }
                }

                // Resort the frames
                new Multiplexer().Process(signal);
            }
        }

        void GenerateSignal(Interfaces.Signals.ITelvirenRawSignal signal, UInt64 min, UInt64 max)
        {
            // Any frames already on the signal are replaced, not merged.
            signal.Frames = new List<ICompareableFrame>();
            for (UInt64 p = min; p <= max; ++p)
            {
                signal.Frames.Add(signal.ComparableFrameProvider.NewComparableFrame(p));
            }
        }

    }
}
