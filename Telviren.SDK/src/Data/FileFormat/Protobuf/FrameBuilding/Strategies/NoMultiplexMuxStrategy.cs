/*
 * Appends a trigger generator and then a no-mux generator to the end of the visitor list, in that
 * order.
 */
using System.Collections.Generic;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.Data.FileFormat.Signals.Processing;

namespace Telviren.SDK.Data.FileFormat.Protobuf.FrameBuilding.Strategies
{
    /// <summary>
    /// Multiplex no signals. 
    /// </summary>
    static class NoMultiplexMuxStrategy
    {
        internal static void Add(List<IVisitorSignalProcessing> list, IFrameFactory FrameFactory, IRecordingInfo RecordingInfo, ProtobufRecordingObjectReader rd)
        {
            list.Add(new TriggerSignalGenerator());
            list.Add(new NoMuxSignalGenerator());
        }
    }
}
