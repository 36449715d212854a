/*
 * Appends four processors to the end of the visitor list, starting with a
 * FrameBuilderConfiguration instance and then signal resolving, then property and building-type
 * generation.
 */
using System.Collections.Generic;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.Data.FileFormat.Signals.Processing;

namespace Telviren.SDK.Data.FileFormat.Protobuf.FrameBuilding.Strategies
{
    static class GenericSignalResolvingStrategy
    {
        static internal void Add(List<IVisitorSignalProcessing> list, IFrameFactory factory, IRecordingInfo recordinginfo, ProtobufRecordingObjectReader reader, bool verbose)
        {
            list.Add(new FrameBuilderConfiguration());
            list.Add(new ResolveSignals());
            list.Add(new SignalPropertyGenerator());
            list.Add(new BuildingTypeGenerator());
        }
    }
}
