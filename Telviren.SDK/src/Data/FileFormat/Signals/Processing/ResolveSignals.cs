/*
 * For protobuf index collections, labels each signal when a SignalLabeler is the resolver,
 * creating one from RecordingInfo if none is set. It then fills Media with video and audio
 * signals, NMEA with GPS signals, and SignalProperties with each signal's types keyed by name. The
 * frame filters in this namespace select devices from those SignalProperties types. Whatever
 * resolver is set is disposed at the end, whether or not the collection was protobuf.
 */
using System.Linq;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Data.FileFormat.Protobuf.signals;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    public class ResolveSignals : IVisitorSignalProcessing
    {
        public void Process(ITelvirenRawSignal signal)
        {
            if (signal.SignalCollection is IIndexSignalCollection<ProtobufIndexEntry>)
            {
                ProcessProtobuff(signal);
            }

            signal.SignalResolver?.Dispose();
        }

        private void ProcessProtobuff(ITelvirenRawSignal protobufSignal)
        {
            // A resolver that is already set is kept, and without RecordingInfo no labeler is
            // created.
            if (protobufSignal.SignalResolver == null && protobufSignal.RecordingInfo != null)
            {

                protobufSignal.SignalResolver = new SignalLabeler(protobufSignal.RecordingInfo);
            }

            var protobufCollection = protobufSignal.SignalCollection as IIndexSignalCollection<ProtobufIndexEntry>;


            // Resolvers of any other type skip labeling.
            if (protobufSignal.SignalResolver is SignalLabeler)
            {
                foreach (var sig in protobufCollection)
                {
                    (protobufSignal.SignalResolver as SignalLabeler).Label(sig);
                }
            }

            protobufSignal.Media = protobufCollection.Where(x =>
                x.SignalType.Contains(SignalType.VIDEO) || x.SignalType.Contains(SignalType.AUDIO)).ToList();

            protobufSignal.NMEA = protobufCollection.Where(x => x.SignalType.Contains(SignalType.GPS)).ToList();

            // An existing dictionary is reused, so entries from earlier calls stay.
            if (protobufSignal.SignalProperties == null)
            {
                protobufSignal.SignalProperties = new System.Collections.Generic.Dictionary<string, ISignalProperties>();
            }

            foreach (var sig in protobufSignal.SignalCollection)
            {

                if (!protobufSignal.SignalProperties.ContainsKey(sig.Name))
                {
                    protobufSignal.SignalProperties.Add(sig.Name, new SignalProperties());

                }
                // Types are added to the existing entry's Type collection, so a repeated name
                // gains the types of every signal with that name.
                foreach (SignalType signalType in sig.SignalType)
                {
                    protobufSignal.SignalProperties[sig.Name].Type.Add(signalType);
                }
            }

        }
    }
}
