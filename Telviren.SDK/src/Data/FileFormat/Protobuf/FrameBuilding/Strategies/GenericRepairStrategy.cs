/*
 * Appends the two repair processors to the end of the visitor list, frame-shift repair before
 * one-image-per-frame repair.
 */
using System.Collections.Generic;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.Data.FileFormat.Signals.Repairing;

namespace Telviren.SDK.Data.FileFormat.Protobuf.FrameBuilding.Strategies
{
    static class GenericRepairStrategy
    {
        static internal void Add(List<IVisitorSignalProcessing> list, IFrameFactory factory, IRecordingInfo recordinginfo, ProtobufRecordingObjectReader reader, bool verbose)
        {
            list.Add(new RepairSignalFrameShift());
            list.Add(new RepairOneImagePerFrame());
        }
    }
}
