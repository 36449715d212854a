/*
 * Appends five hardware-clock processors to the end of the visitor list in a fixed order: signal,
 * find-missing, reconstruct and offset steps, followed by the muxing step.
 */
using System.Collections.Generic;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.Data.FileFormat.Signals.Processing;
using Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock;

namespace Telviren.SDK.Data.FileFormat.Protobuf.FrameBuilding.Strategies
{
    class HardwareClockMuxStrategy
    {
        internal static void Add(List<IVisitorSignalProcessing> list, IFrameFactory FrameFactory, IRecordingInfo RecordingInfo, ProtobufRecordingObjectReader rd)
        {
            list.Add(new HardwareClockSignal());
            list.Add(new HardwareClockFindMissing());
            list.Add(new HardwareClockReconstruct());
            list.Add(new HardwareClockOffset());
            list.Add(new HardwareClockMuxing());
        }
    }
}
