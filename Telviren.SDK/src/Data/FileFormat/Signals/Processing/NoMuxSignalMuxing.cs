/*
 * Muxes every signal except the first into frames that already exist. Each such signal with an
 * entry in SignalProperties is flagged ToBeMuxed, and a Multiplexer then runs with a
 * GrabberStampView identifier and a protobuf frame provider. Without existing frames it only logs
 * and returns.
 */
using System.Linq;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.Data.FileFormat.Signals.Multiplexing;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    public partial class NoMuxSignalMuxing : IVisitorSignalProcessing
    {
        /// <summary>
        /// Only decides whether each stream flagged for muxing is logged.
        /// </summary>
        private readonly bool _verbose;

        public NoMuxSignalMuxing()
        {
            _verbose = false;
        }

        public NoMuxSignalMuxing(bool verbose)
        {
            _verbose = verbose;
        }

        /// <summary>
        /// The frames are those NoMuxSignalGenerator made, one per entry of the first signal; every
        /// other signal is muxed into them by its grabber stamps.
        /// </summary>
        public void Process(ITelvirenRawSignal signal)
        {
            if (signal.Frames == null || signal.Frames.Count == 0)
            {
                signal.WriteLog("No base signal found!, nothing to mux into");
                return;
            }

            // The first signal is skipped by reference, and signals missing from SignalProperties
            // are not flagged.
            var first = signal.SignalCollection.FirstOrDefault();
            signal.ComparableFrameIdentifier = new GrabberStampView();
            signal.ComparableFrameProvider = new Protobuf.FrameBuilding.ComparableProtobufFrameProvider<Protobuf.ProtobufIndexEntry, IIndexSignal<Protobuf.ProtobufIndexEntry>>();
            foreach (var s in signal.SignalCollection)
            {
                if (s != first && signal.SignalProperties.ContainsKey(s.Name))
                {
                    if (_verbose)
                        signal.WriteLog("no-mux muxing stream : " + s.Name);
                    signal.SignalProperties[s.Name].ToBeMuxed = true;
                }
            }
            new Multiplexer().Process(signal);
        }
    }
}
