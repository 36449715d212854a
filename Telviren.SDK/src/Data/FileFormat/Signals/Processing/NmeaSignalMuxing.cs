/*
 * Muxes samples from NMEA-typed streams into the existing frame list by their NMEA comparables.
 * When any property has MuxingType NMEA, Process installs a SystemNmeaView and a protobuf frame
 * provider. It then sets ToBeMuxed on each matching stream in SignalCollection and runs a
 * Multiplexer. The Multiplexer does nothing unless Frames is already non-empty, as
 * NmeaSignalGenerator leaves it when it succeeds.
 */
using System;
using System.Linq;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.Data.FileFormat.Signals.Multiplexing;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    public class NmeaSignalMuxing : IVisitorSignalProcessing
    {
        bool _verbose;

        public NmeaSignalMuxing()
        {
            _verbose = false;
        }

        public NmeaSignalMuxing(bool verbose)
        {
            _verbose = verbose;
        }

        public void Process(ITelvirenRawSignal signal)
        {
            var sets = signal.SignalProperties.Where(x => x.Value.MuxingType == FrameType.NMEA);
            if (sets.Any())
            {
                // The parameterless SystemNmeaView replaces whatever view built the frames, so
                // samples are placed by this view's comparables.
                signal.ComparableFrameIdentifier = new SystemNmeaView();
                signal.ComparableFrameProvider = new Data.FileFormat.Protobuf.FrameBuilding.ComparableProtobufFrameProvider<Data.FileFormat.Protobuf.ProtobufIndexEntry, IIndexSignal<Data.FileFormat.Protobuf.ProtobufIndexEntry>>();

                var nmeaDevices = signal.SignalProperties.Where(x => x.Value.MuxingType == FrameType.NMEA).Select(x => x.Key).ToList();
                foreach (var s in signal.SignalCollection)
                {
                    if (nmeaDevices.Contains(s.Name))
                    {
                        signal.SignalProperties[s.Name].ToBeMuxed = true;
                    }
                }
                var multiPlexer = new Multiplexer();
                multiPlexer.Process(signal);
            }
        }
    }
}
