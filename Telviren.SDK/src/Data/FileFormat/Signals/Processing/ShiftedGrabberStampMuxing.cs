using System;
using System.Globalization;
using System.Linq;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    public class ShiftedGrabberStampMuxing : IVisitorSignalProcessing
    {
        private readonly bool _verbose;

        public ShiftedGrabberStampMuxing()
        {
            _verbose = false;
        }

        public ShiftedGrabberStampMuxing(bool verbose)
        {
            _verbose = verbose;
        }

        public void Process(ITelvirenRawSignal signal)
        {
            // The query is lazy, so Any and the foreach each evaluate it against the current
            // SignalProperties.
            var shiftedGrabbers = signal.SignalProperties
                .Where(x => x.Value.MuxingType == FrameType.SHIFTED_GRABBERSTAMP);

            // For each signal marked SHIFTED_GRABBERSTAMP, reads a numeric shift from the
            // configuration and muxes that signal alone with a ShiftedGrabberStampView of that
            // shift.
            if (shiftedGrabbers.Any())
            {
                if (signal.Frames == null || signal.Frames.Count == 0)
                    signal.WriteLog("No base signal found!, can only shift according to base signals");
                else
                {
                    // Existing frames are passed to ComparableFrameConverter.Convert with a plain
                    // GrabberStampView, before any shifted view is set. Without frames, the
                    // message is logged and the loop still runs.
                    signal.WriteLog("Base signal found!, Select different GrabberStamp view");
                    signal.ComparableFrameIdentifier = new Telviren.SDK.Data.FileFormat.Signals.Multiplexing.GrabberStampView();
                    Data.FileFormat.Signals.Multiplexing.ComparableFrameConverter.Convert(signal.ComparableFrameIdentifier , signal.Frames);
                }

                foreach (var sh in shiftedGrabbers)
                {
                    try
                    {

                        // The shift is the first string of ManualBuildingTypes[key].Second, parsed
                        // with invariant culture, so "0.5" gives 0.5 whatever the machine locale.
                        // A missing key or an unparsable value throws, and the exception is caught
                        // below.
                        double shift = double.Parse(signal.FrameBuilderConfiguration.ManualBuildingTypes[sh.Key].Second.FirstOrDefault(),
                            CultureInfo.InvariantCulture);
                        // The identifier and provider are replaced on every iteration, so each
                        // Multiplexer run uses only the current signal's shift.
                        signal.ComparableFrameIdentifier = new Multiplexing.ShiftedGrabberStampView(shift);
                        signal.ComparableFrameProvider =
                            new Protobuf.FrameBuilding.ComparableProtobufFrameProvider<
                                Protobuf.ProtobufIndexEntry,
                                IIndexSignal<Protobuf.ProtobufIndexEntry>>();
                        signal.SignalProperties[sh.Key].ToBeMuxed = true;
                        Multiplexer muxer = new Multiplexer();
                        muxer.Process(signal);
                    }
                    catch (Exception exception)
                    {
                        // A failure for one signal is logged and the loop moves on to the next
                        // one.
                        signal.WriteLog("Error at shifted grabber muxing:");
                        signal.WriteLog(exception.ToString());
                    }
                }
            }
        }
    }
}
