/*
 * Appends three signal processors in a fixed order: set every signal's muxing type to grabber
 * stamp, generate a timestamp signal with 1d, then repair frame overflow. The factory, recording
 * info and reader arguments are not used.
 */
using Telviren.SDK.Data.FileFormat.Signals.Processing;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using System.Collections.Generic;

namespace Telviren.SDK.Data.FileFormat.Protobuf.FrameBuilding.Strategies
{
    internal class TriggeredGrabberTimeMuxStrategy
    {
        internal static void Add(List<IVisitorSignalProcessing> list, IFrameFactory factory, IRecordingInfo recordinginfo, ProtobufRecordingObjectReader reader)
        {
            list.Add(new SetAllSignalsMuxingType(FrameType.GRABBERSTAMP));
            list.Add(new TimestampSignalGenerator(1d));
            list.Add(new Telviren.SDK.Data.FileFormat.Signals.Repairing.RepairFrameOverflow());
        }
    }
}
