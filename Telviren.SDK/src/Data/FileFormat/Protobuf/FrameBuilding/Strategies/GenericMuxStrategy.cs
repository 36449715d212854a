/*
 * Appends the seven muxing processors to the end of the visitor list in a fixed order. Trigger and
 * NMEA generation, and the NMEA time-sequence repair, come before the NMEA muxing; frame-overflow
 * repair comes last.
 */
using System.Collections.Generic;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.Data.FileFormat.Signals.Processing;
using Telviren.SDK.Data.FileFormat.Signals.Repairing;

namespace Telviren.SDK.Data.FileFormat.Protobuf.FrameBuilding.Strategies
{
    static class GenericMuxStrategy
    {
        static internal void Add(List<IVisitorSignalProcessing> list, IFrameFactory factory, IRecordingInfo recordinginfo, ProtobufRecordingObjectReader reader)
        {
            list.Add(new TriggerSignalGenerator());
            list.Add(new NmeaSignalGenerator());
            list.Add(new RepairNmeaTimeSequence());
            list.Add(new NmeaSignalMuxing(true));
            list.Add(new ShiftedGrabberStampMuxing());
            list.Add(new TimestampSignalGenerator(2.0));
            list.Add(new RepairFrameOverflow());
        }
    }
}
